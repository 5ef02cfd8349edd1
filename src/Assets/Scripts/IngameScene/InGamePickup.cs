using System;
using UnityEngine;

/// <summary>
/// Added by PickupAssetManager onto each PickupLinear / PickupEndless of the level: gives the pickup the survivor or item
/// it stands for (vo), shows its model while it can be collected, and collects it when the player touches it.
/// A survivor is then lifted away by the rescue helicopter; an item is taken at once.
/// </summary>
public class InGamePickup : MonoBehaviour
{
    public InGamePickupVO vo;

    // Called when the player collects this pickup (PickupAssetManager uses it for endless pickups).
    public Action<InGamePickup> onCollected;

    public PickupState m_PickupState { get; private set; }

    private Pickup m_Pickup;
    private GameObject m_Model;

    public Pickup Pickup
    {
        get
        {
            if (m_Pickup == null)
            {
                m_Pickup = GetComponent<Pickup>();
            }
            return m_Pickup;
        }
    }

    public void Init(string id, PickupState state)
    {
        vo = InGamePickupVO.Create(id);
        SetState(state);

        // A survivor standing on a snow panel panics when the panel starts to give way.
        CollapsingPanel panel = GetComponentInParent<CollapsingPanel>();
        if (panel != null)
        {
            panel.m_FallingAnimation = OnStandingPanelCollapsing;
        }
    }

    public void SetPickupState(PickupState state)
    {
        SetState(state);
        ReplaceModelByState();
    }

    /// <summary>
    /// Shows the model of the survivor or item this pickup stands for while it can be collected, hides it otherwise.
    /// Returns whether the pickup can be collected.
    /// </summary>
    public bool ReplaceModelByState()
    {
        bool collectable = m_PickupState == PickupState.Hidden;

        if (collectable && m_Model == null)
        {
            GameObject prefab = GetModelPrefab();
            if (prefab != null)
            {
                // The placeholder placed in the level gives way to the configured model.
                Util.SetVisible(gameObject, false);
                m_Model = Instantiate(prefab, transform, false);
            }
        }

        if (m_Model != null)
        {
            m_Model.SetActive(collectable);
        }
        else
        {
            Util.SetVisible(gameObject, collectable);
        }

        return collectable;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (m_PickupState != PickupState.Hidden)
        {
            return;
        }

        if (other.name != "Collision_Main" || other.transform.parent == null || other.transform.parent.tag != "Player")
        {
            return;
        }

        if (LevelManager.instance.m_GameState == GameState.Normal || LevelManager.instance.m_GameState == GameState.SuckToEndMarkerSequence)
        {
            Collect();
        }
    }

    private void Collect()
    {
        SetState(PickupState.Collected);

        if (vo.IsMember)
        {
            SoundManager.Instance.PlayEvent(SFXLib.FX.GrabbedPickup, transform);
            Rescue.instance.StartRescue(transform.position, gameObject, OnTakenUpToHelicopter, OnHelicopterHookConnected);
        }
        else
        {
            SoundManager.Instance.PlayEvent(SFXLib.FX.GrabbedPickupItem, transform);
            ReplaceModelByState();
        }

        GlobalEvents.OnPickupCollected(this);

        if (onCollected != null)
        {
            onCollected(this);
        }
    }

    private void OnHelicopterHookConnected()
    {
        SoundManager.Instance.PlayEvent(SFXLib.FX.Survivor_PulledUpByHeliHook(GetGender()), transform);
    }

    private void OnTakenUpToHelicopter()
    {
        // The survivor is in the helicopter now.
        ReplaceModelByState();
    }

    private void OnStandingPanelCollapsing()
    {
        if (m_PickupState == PickupState.Hidden && vo.IsMember)
        {
            SoundManager.Instance.PlayEvent(SFXLib.FX.Survivor_Panicking(GetGender()), transform);
        }
    }

    private void SetState(PickupState state)
    {
        m_PickupState = state;

        if (Pickup != null)
        {
            switch (state)
            {
                case PickupState.Hidden:
                    Pickup.m_PickupState = Pickup.State.Free;
                    break;
                case PickupState.Collected:
                    Pickup.m_PickupState = Pickup.State.Collected;
                    break;
                case PickupState.Disabled:
                    Pickup.m_PickupState = Pickup.State.Disabled;
                    break;
            }
        }
    }

    private GameObject GetModelPrefab()
    {
        if (vo.IsMember)
        {
            MemberConfigItem member = Global.GetMemberInfo(vo.id);
            return member != null ? member.ModelPrefab : null;
        }

        CollectionConfigItem item = Global.GetCollectionItem(vo.id);
        return item != null ? item.ModelPrefab : null;
    }

    private MemberGender GetGender()
    {
        MemberConfigItem member = Global.GetMemberInfo(vo.id);
        return member != null ? member.Gender : MemberGender.Male;
    }
}

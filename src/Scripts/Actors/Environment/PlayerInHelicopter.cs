/*
 * Shows a player model standing in the helicopter before takeoff. Create loads the prefab and
 * calls Init, which copies the target's mesh, plays the idle state and starts a coroutine. After
 * one frame the coroutine parents the model to the helicopter's player marker with a fixed offset,
 * and after another frame it shows the model. Showing it moves the target's renderers to the
 * EditorOnly layer so the target is hidden. About 1.8 seconds later, or as soon as
 * OnPlayerStartingLevel fires, the model plays StartAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//扮演玩家的一个类，用于在直升机起飞之前展示的效果。
//一个初始场景下，直升机身上有人的直升机模型
public class PlayerInHelicopter : MonoBehaviour
{
    private const string K_PRFAB_PATH = "InGame/PlayerInHelicopter";
    private const string K_IDLE_STATE_NAME = "StandIdle";
    private const string K_WARMUP_STATE_NAME = "WarmUp";
    private const string K_STARTACTION_STATE_NAME = "StartAction";

    GameObject m_targetObject;
    int m_targetLayer;

    [SerializeField]
    Animator m_animator;
    [SerializeField]
    SkinnedMeshRenderer m_meshRender;
    Transform m_anchor;

    Vector3 m_posOffset = new Vector3(-0.3f, -0.8f, 0);
    Vector3 m_angOffset = new Vector3(0, 130, 0);

    float m_prepareTime = 1.8f;    //准备时间

    public static PlayerInHelicopter Create(GameObject target)
    {
        GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>(K_PRFAB_PATH));
        PlayerInHelicopter pc = obj.GetComponent<PlayerInHelicopter>();
        pc.Init(target);

        return pc;
    }

    public bool Active
    {
        get { return gameObject.activeSelf; }
        set
        {
            gameObject.SetActive(value);
            // While the model is shown, the target's renderers go to EditorOnly; hiding the model
            // restores the layer saved in Init, so Init must run before this setter is used.
            if (m_targetObject != null)
            {
                //显示与不显示，切换不同的视野层级
                Util.SetChildrenLayer<Renderer>(m_targetObject, value?LayerMask.NameToLayer("EditorOnly"):m_targetLayer);
            }
        }
    }

    void Awake ()
    {
        GlobalEvents.OnPlayerStartingLevel += OnPlayerStartLevel;
    }

    void OnDestroy()
    {
        GlobalEvents.OnPlayerStartingLevel -= OnPlayerStartLevel;
    }

    void OnPlayerStartLevel()
    {
        SetIdleState(K_STARTACTION_STATE_NAME);
    }

    public void Init(GameObject target)
    {
        name = "PlayerInHelicopter";
        m_targetObject = target;
        // The layer is saved before the setter first changes it; calling Init again while the
        // model is shown would save EditorOnly instead.
        m_targetLayer = m_targetObject.layer;     
        
        SkinnedMeshRenderer srcMeshRender = target.GetComponentInChildren<SkinnedMeshRenderer>();
        if(srcMeshRender != null && m_meshRender != null)
        {
            // Only the mesh is shared, so the copy takes the target's shape but keeps this
            // prefab's materials.
            m_meshRender.sharedMesh = srcMeshRender.sharedMesh;
        }
        m_anchor = null;
        SetIdleState(K_IDLE_STATE_NAME);
        // Started by name, so StopCoroutine("CR_OnInitFlow") can cancel it.
        StartCoroutine("CR_OnInitFlow");
    }

    IEnumerator CR_OnInitFlow()
    {
        yield return new WaitForEndOfFrame();        
        m_anchor = LevelManager.instance.Helicopter.m_playerMarker;
        // If the helicopter has no marker, the model stays where it was instantiated but is still
        // shown.
        if (m_anchor != null)
        {
            SetParent(m_anchor);
        }
        yield return new WaitForEndOfFrame();
        Active = true;

        yield return new WaitForSeconds(m_prepareTime);

        
        SetIdleState(K_STARTACTION_STATE_NAME);
        
        
    }

    
    public void SetIdleState(string state)
    {
        // Falls back to a lookup when the serialized animator is unassigned; with no Animator at
        // all, the call does nothing.
        if(m_animator == null)
        {
            m_animator = gameObject.GetComponent<Animator>();
        }
        if(m_animator != null)
        {
            m_animator.Play(state);
        }       
    }

    public void SetParent(Transform p)
    {
        transform.SetParent(p);
        // The offsets are local to the anchor, (-0.3, -0.8, 0) with a 130° yaw, so they follow the
        // marker.
        transform.localPosition = m_posOffset;
        transform.localEulerAngles = m_angOffset;
    }

    public void Reset()
    {
        // Reset only shows the model again and does not replay any animation state; Unity also
        // calls a method with this name in the editor when the component is added or reset.
        Active = true;
    }
}

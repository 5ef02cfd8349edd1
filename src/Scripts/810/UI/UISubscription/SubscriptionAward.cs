/*
 * Subscription reward popup. When shown while the player is subscribed, it unlocks two collection
 * entries the first time and picks the first-award or repeat-award view. It then adds the
 * day-based gadget amount to five gadget types and shows that amount on every counter text. A
 * circle image keeps rotating in a loop while the popup is up.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class SubscriptionAward : UIGroupSubMenu
{
    [SerializeField]
    private GameObject m_FirstAward;
    [SerializeField]
    private GameObject m_OtherAward;

    [SerializeField]
    private Transform m_Image_circle;
    [SerializeField]
    private Text[] m_Nums;
    /// <summary>
    /// Number of award days, passed in as a boxed int. It falls back to 1 when no parameter is
    /// given.
    /// </summary>
    private int m_AwardDays = 1;

    protected override void InitSubMenu(object param)
    {
        base.InitSubMenu(param);
        m_AwardDays = param == null ? 1 : (int)param;
        Init();
    }

    private void Init()
    {
        // Both views are hidden first, so that at most one is shown after the subscription check.
        m_FirstAward.SetActive(false);
        m_OtherAward.SetActive(false);

        // Rotates to 90 degrees over 2 seconds. Each loop restarts from the starting rotation.
        m_Image_circle.DORotate(new Vector3(0, 0, 90), 2, RotateMode.Fast).SetLoops(-1).SetEase(Ease.Linear);


        int num = 0;
        //已订阅
        if (Global.IsSubscribed)
        {
            Debug.Log("已经订阅");
            // Shows the first-award view when either entry is still locked, and then unlocks both.
            if (!UICollectionScreen.IsEntryUnlocked(CollectionTabPanelState.Human, "1000154") || !UICollectionScreen.IsEntryUnlocked(CollectionTabPanelState.Helicopter, "1005"))
            {
                UICollectionScreen.UnlockEntry(CollectionTabPanelState.Human, "1000154");
                UICollectionScreen.UnlockEntry(CollectionTabPanelState.Helicopter, "1005");
                m_FirstAward.SetActive(true);
            }
            else
            {
                m_OtherAward.SetActive(true);
            }

            num = m_AwardDays;
            // On subscription day 7 the amount gets 2 extra. Example: 1 award day gives X3.
            if (Global.SubscriptionCurrentDay == 7)
            {
                num = m_AwardDays + 2;
            }
            foreach (var item in m_Nums)
            {
                item.text = "X" + num;
            }
            // Gadgets are granted inside Init, so each Init while subscribed adds them.
            AddGadget(num);
        }
    }

    void AddGadget(int num)
    {
        P_GadgetManager.AddGadgetCount(GadgetType.ExtraGripHook, num);
        P_GadgetManager.AddGadgetCount(GadgetType.HazardRepulsorUnit, num);
        P_GadgetManager.AddGadgetCount(GadgetType.InflatingZorbBall, num);
        P_GadgetManager.AddGadgetCount(GadgetType.Radar, num);
        P_GadgetManager.AddGadgetCount(GadgetType.ThrusterPack, num);

    }
    public void Close()
    {
        SetActiveState(false);
    }
}

using UnityEngine;
using UnityEngine.UI;

// The level end view of an endless climb: the height reached, a new record when it beats the best (the best is
// kept in the level data), and the reward banners: the pickups, the event coins picked up on the way and the
// record bonus. Event items picked up count towards the running event.
public class UILevelEndEndless : UILevelEndBase
{
	private const string k_TermEventCoins = "LevelEnd_EventCoins";
	private const string k_TermNewRecord = "LevelEnd_NewRecord";

	[SerializeField] private Text m_TextHeight;
	[SerializeField] private GameObject m_newRecordNode;

	public bool isNewRecord;

	public override void Init()
	{
		base.Init();

		int height = EndlessModeManager.instance.m_MaxHeightReachedThisAttempt;
		int best = LevelManager.CurrentBestClimbMaxHeight;
		isNewRecord = best > 0 && height > best;
		EndlessModeManager.instance.StoreNewMaxHeightIfBeatBest();

		m_TextHeight.text = height + Global.Translate("Hud_Metres");
		m_newRecordNode.SetActive(isNewRecord);
	}

	protected override void CollectRewards()
	{
		base.CollectRewards();

		PickupManager pickups = PickupManager.instance;
		if (pickups.m_NumEventCoin > 0)
		{
			AddReward(k_TermEventCoins, pickups.m_NumEventCoin);
		}
		if (isNewRecord)
		{
			AddReward(k_TermNewRecord, P_EconomyManager.instance.GetNumCreditsForReachingCertainHeightEndless());
		}

		EventConfigItem eventConfig = Global.EventConfig.GetCurrentEven();
		if (eventConfig != null && pickups.m_NumEventItem > 0)
		{
			int collected = eventConfig.GetDataValue<int>(EventConfigItem.SpringEvent_Collect);
			eventConfig.SetDataValue(EventConfigItem.SpringEvent_Collect, collected + pickups.m_NumEventItem);
		}
	}
}

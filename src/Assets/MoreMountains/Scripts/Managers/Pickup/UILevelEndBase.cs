using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// One view of the level end screen, driven by UIGameOver. The balance (StartTotalBalance) works out the coins the
// round earned, one reward line each (the pickups rescued and collected, plus what the view adds), gives them to
// the player at once, then shows a banner per line; onGetRewards(coins) follows each banner so UIGameOver can count
// its coin display up, and onBalanceOver is called at the end. CancelBalance (the skip button) ends it at once.
public class UILevelEndBase : MonoBehaviour
{
	protected const float k_BannerInterval = 0.5f;

	protected class Reward
	{
		public string term;
		public int coins;
	}

	public GameMode m_gameMode;
	public UIGameOver m_uiGameOver;

	public Action<int> onGetRewards;
	public Action onBalanceOver;

	// The pickups collected this round (UIGameOver's list).
	public List<InGamePickup> m_curRoundPickups;

	[SerializeField]
	protected Transform m_bannerNode;

	protected readonly List<Reward> m_rewards = new List<Reward>();

	private bool m_balancing;
	private bool m_bannersCreated;
	private int m_rewardsShown;

	public bool Active
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	public virtual void Init()
	{
		StopAllCoroutines();
		m_balancing = false;
		ClearBanners();
		m_rewards.Clear();
		m_rewardsShown = 0;
		Active = true;
	}

	public void StartTotalBalance()
	{
		P_MissionManager.Instance.CheckBalance();
		CollectRewards();
		int total = TotalRewards();
		if (total > 0)
		{
			P_EconomyManager.instance.AwardCredits(total);
		}
		m_balancing = true;
		StartCoroutine(CR_TotalBalance());
	}

	public void CancelBalance()
	{
		if (!m_balancing)
		{
			return;
		}
		StopAllCoroutines();
		if (!m_bannersCreated)
		{
			CreateBanners();
		}
		foreach (UIBanner banner in m_bannerNode.GetComponentsInChildren<UIBanner>(true))
		{
			if (!banner.m_GroupActive)
			{
				banner.SetActiveFadeIn(false);
			}
		}
		FinishBalance();
	}

	// Ready for the round that starts again in the same scene.
	public void Reset()
	{
		StopAllCoroutines();
		m_balancing = false;
		ClearBanners();
		m_rewards.Clear();
		m_rewardsShown = 0;
		if (m_curRoundPickups != null)
		{
			m_curRoundPickups.Clear();
		}
	}

	// The round's results (level status, pickups, best height, coins) are saved before the start scene loads.
	public void BeforeReturnToStartScene()
	{
		P_GameManager.instance.SaveAllDataRequest();
	}

	public void Dispose()
	{
		StopAllCoroutines();
		m_balancing = false;
		onGetRewards = null;
		onBalanceOver = null;
		m_curRoundPickups = null;
		m_uiGameOver = null;
	}

	// The reward lines of the round: one per pickup collected, a survivor paying by its kind (VIP or not), an
	// item by its value; in endless mode scaled by the endless coin ratio.
	protected virtual void CollectRewards()
	{
		if (m_curRoundPickups == null)
		{
			return;
		}
		RewardConfig rewardConfig = Global.RewardConfig;
		foreach (InGamePickup pickup in m_curRoundPickups)
		{
			InGamePickupVO vo = pickup.vo;
			int coins;
			string term;
			if (vo.IsMember)
			{
				coins = rewardConfig.GetRewardNumberByMemberType(vo.IsVIPMember);
				term = Global.GetMemberInfo(vo.id).m_name_key;
			}
			else
			{
				coins = rewardConfig.GetRewardNumberByItemType(vo.itemType);
				term = Global.GetCollectionItem(vo.id).m_name;
			}
			if (m_gameMode == GameMode.Endless)
			{
				coins = Mathf.RoundToInt(coins * rewardConfig.endlessModeCoinRatio);
			}
			AddReward(term, coins);
		}
	}

	protected void AddReward(string term, int coins)
	{
		m_rewards.Add(new Reward { term = term, coins = coins });
	}

	// Shows a banner per reward line, one after the other, and passes its coins on.
	protected virtual IEnumerator CR_OnBalanceFlow()
	{
		CreateBanners();
		foreach (UIBanner banner in m_bannerNode.GetComponentsInChildren<UIBanner>(true))
		{
			yield return new WaitForSecondsRealtime(k_BannerInterval);
			banner.SetActiveFadeIn(true);
			m_uiGameOver.StartCoinAnim(banner.Coins, banner.GetComponent<RectTransform>());
			GiveRewards(banner.Coins);
		}
		yield return new WaitForSecondsRealtime(k_BannerInterval);
	}

	// Builds the banners of the reward lines under m_bannerNode, hidden until the flow shows them.
	protected void CreateBanners()
	{
		foreach (Reward reward in m_rewards)
		{
			UIBanner banner = UIRoot.CurrentSceneMenu.CreateInstance<UIBanner>(m_bannerNode);
			banner.Init(reward.term, reward.coins);
			banner.SetActiveState(false);
		}
		m_bannersCreated = true;
	}

	IEnumerator CR_TotalBalance()
	{
		yield return StartCoroutine(CR_OnBalanceFlow());
		FinishBalance();
	}

	void FinishBalance()
	{
		m_balancing = false;
		int remaining = TotalRewards() - m_rewardsShown;
		if (remaining > 0)
		{
			GiveRewards(remaining);
		}
		if (onBalanceOver != null)
		{
			onBalanceOver();
		}
	}

	void GiveRewards(int coins)
	{
		m_rewardsShown += coins;
		if (onGetRewards != null)
		{
			onGetRewards(coins);
		}
	}

	int TotalRewards()
	{
		int total = 0;
		foreach (Reward reward in m_rewards)
		{
			total += reward.coins;
		}
		return total;
	}

	void ClearBanners()
	{
		foreach (UIBanner banner in m_bannerNode.GetComponentsInChildren<UIBanner>(true))
		{
			banner.transform.SetParent(null, false);
			Destroy(banner.gameObject);
		}
		m_bannersCreated = false;
	}
}

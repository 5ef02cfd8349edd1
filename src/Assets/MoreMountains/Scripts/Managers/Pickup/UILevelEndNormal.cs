using System.Collections;
using UnityEngine;

// The level end view of a completed normal level: the level's star rating (one star per pickup collected, earlier
// plays included), then the reward banners, the level completion first.
public class UILevelEndNormal : UILevelEndBase
{
	private const string k_TermLevelComplete = "LevelEnd_LevelComplete";

	[SerializeField] private LevelStarRating m_starRating;

	public override void Init()
	{
		base.Init();
		m_starRating.SetInitialStarRating(0);
	}

	protected override void CollectRewards()
	{
		AddReward(k_TermLevelComplete, P_EconomyManager.instance.GetNumCreditsForCompletingLevel());
		base.CollectRewards();
	}

	protected override IEnumerator CR_OnBalanceFlow()
	{
		int stars = P_EconomyManager.instance.GetStarRatingBasedOnPickups(LevelManager.CurrentLevelData.GetNumPickupsCollected());
		m_starRating.MakeStarsAppearOneByOne(stars);
		yield return new WaitForSecondsRealtime(k_BannerInterval);
		yield return StartCoroutine(base.CR_OnBalanceFlow());
	}
}

/*
 * Offers a rewarded ad at the end of a level. Initialise decides whether watching adds a fixed
 * coin amount or multiplies the level's coins, and shows the matching label. A click hides the
 * button and hands the stored callback to P_AdManager. DelegateAdFinished then works out the coins
 * for a watched ad and raises the static OnCoinEarnAdFinishedSuccessfully event, or shows the
 * button again after a failure.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq.Expressions;

public class AdButton : UIGroup
{
	AdType m_AdType;
	/// <summary>
	/// Set only when the multiplier offer is chosen; read back once the ad is watched.
	/// </summary>
	int m_NumCreditsEarnedOnLevelBeforeAd;

	P_AdManager.DelOnAdFinished Handler_AdFinished;

	[SerializeField] Button m_Button;

	[SerializeField] UIGroup m_UIGroupMultiplierOnCoins;
	[SerializeField] UIGroup m_UIGroupAdditionalCoins;

	[SerializeField] Text m_TextNumAdditionalCoinsCanEarn;
	[SerializeField] Text m_TextCoinMultiplier;

	public delegate void AdButtonAction(int numCoinsEarned);
	public static event AdButtonAction OnCoinEarnAdFinishedSuccessfully;

	protected override void Awake()
	{
		base.Awake();

		Util.WarnIfObjectNull(() => m_UIGroupMultiplierOnCoins);
		Util.WarnIfObjectNull(() => m_UIGroupAdditionalCoins);
		Util.WarnIfObjectNull(() => m_TextNumAdditionalCoinsCanEarn);
		Util.WarnIfObjectNull(() => m_TextCoinMultiplier);

		m_Button.onClick.AddListener(() => { Button_Execute(); });
	}

	protected override void Start()
	{
		base.Start();

		// The callback passed to AttemptToPlayAd is assigned here, so it is in place from Start
		// onward.
		Handler_AdFinished = DelegateAdFinished;
	}

	public void Initialise(int numCreditsEarnedThisLevel)
	{
		if (P_AdManager.instance.AllowOptionToWatchAdToGainCurrency())
		{
			SetActiveState(true);
		}
		else
		{
			SetActiveState(false);
		}

		m_AdType = AdType.CoinsAdded;

		// Levels earning more than 20 coins roll a random value from 0 to 1; one below
		// m_ChanceOfMultiplier switches the offer to a multiplier.
		if (numCreditsEarnedThisLevel > 20)
		{
			float chanceOfMultiplier = Util.Random(0f, 1f);
			if (chanceOfMultiplier < P_EconomyManager.instance.m_ChanceOfMultiplier)
			{
				m_AdType = AdType.CoinsMultiplied;
				m_NumCreditsEarnedOnLevelBeforeAd = numCreditsEarnedThisLevel;
			}
		}

		switch (m_AdType)
		{
			case AdType.CoinsAdded:
				m_UIGroupAdditionalCoins.SetActiveState(true);
				m_UIGroupMultiplierOnCoins.SetActiveState(false);

				m_TextNumAdditionalCoinsCanEarn.text = P_EconomyManager.instance.m_WatchAdCoinAdditional.ToString();
				break;
			case AdType.CoinsMultiplied:
				m_UIGroupAdditionalCoins.SetActiveState(false);
				m_UIGroupMultiplierOnCoins.SetActiveState(true);

				m_TextCoinMultiplier.text = I2.Loc.ScriptLocalization.Hud_TimesSymbolForMultiplierOnCredits + P_EconomyManager.instance.m_WatchAdCoinMultiplierFactor.ToString();
				break;
		}
	}

	public void Button_Execute()
	{
		// Hidden first so it cannot be tapped again while the ad plays.
		SetActiveState(false);

		P_AdManager.instance.AttemptToPlayAd(Handler_AdFinished, m_AdType);
	}

	public void DelegateAdFinished(AdResult result)
	{
		switch (result)
		{
			case AdResult.Watched:
				SetActiveState(false);

				int numCoinsEarned = 0;
				switch (m_AdType) {
					case AdType.CoinsAdded:
						numCoinsEarned = P_EconomyManager.instance.m_WatchAdCoinAdditional;
						break;
					case AdType.CoinsMultiplied:
						// The level coins are already paid, so only the extra part is added: 30
						// coins with factor 3 gives 30 × 2 = 60 more.
						numCoinsEarned = m_NumCreditsEarnedOnLevelBeforeAd * (P_EconomyManager.instance.m_WatchAdCoinMultiplierFactor - 1);
						break;
					default:
						Debug.LogWarning("Ad type: " + m_AdType + " not supported from ad button");
						break;
				}

				SendEventCoinEarnAdFinishedSuccessfully(numCoinsEarned);
				break;
			// A skip pays nothing and leaves the button hidden.
			case AdResult.Skipped:
				Debug.LogWarning("Delegate reporting that ad was skipped but rewarded video ads should never be skippable");
				break;
			case AdResult.FailedAdAlreadyPlaying:
			case AdResult.FailedNoAdsAvailable:
			case AdResult.FailedNoInternet:
			case AdResult.FailedServerResponseFailed:
			case AdResult.FailedPlacementLimitReached:
			case AdResult.FailedUnknownReason:
				// Every failure result shows the button again so the player can retry.
				SetActiveState(true);
				break;
			default: break;
		}
	}

	public void SendEventCoinEarnAdFinishedSuccessfully(int numCoinsEarned)
	{
		if (OnCoinEarnAdFinishedSuccessfully != null) {
			OnCoinEarnAdFinishedSuccessfully(numCoinsEarned);
		}
	}
}

/*
 * Holds the rules for the credit balance and the rewards that feed it. A single instance, kept
 * across scene loads, reads star time limits and bonus sizes from the inspector. Its rating
 * helpers turn a level's time, pickups and injuries into stars or credit amounts. HasEnoughCredits
 * only checks the balance in P_GameManager's game data, and when it falls short it opens a message
 * box that offers the coin shop or, when one exists, a jump to the last endless level.
 * AttemptPurchaseWithCredits and AwardCredits change that balance and raise static events that
 * listeners use to refresh their displays.
 */
using UnityEngine;
using I2.Loc;

public class P_EconomyManager : MonoBehaviour {
    
    
    public delegate void EconomyManagerAction(int newCreditsValue);
    /// <summary>
    /// Receives the balance left after a successful purchase.
    /// </summary>
    public static event EconomyManagerAction OnSuccessfulPurchase;

    public delegate void EconomyManagerActionCredits(int newCreditsValue, bool showCoinParticleAnim);
    /// <summary>
    /// Receives the new total after AwardCredits; AwardCreditsNoDisplayUpdate does not raise it.
    /// </summary>
    public static event EconomyManagerActionCredits OnCreditsAwarded;

    /// <summary>
    /// Shares the purchase delegate but receives the cost that could not be paid, not a balance.
    /// </summary>
    public static event EconomyManagerAction OnFailedPurchase;

    static P_EconomyManager _instance = null;
    public static P_EconomyManager instance
    {
        get
        {
            return _instance;
        }
    }

    public const int m_StartingFunds = 0;

    public const int m_MinNumCreditsToAvoidAdMultiplierOption = 20;

    #region STAR RATING
    
    /// <summary>
    /// MainMenuCalculateCostToNextUnlock, run when leaving the main menu, sets this only to 0.
    /// </summary>
    public int m_CostOfNextCheapestZoneUnlock = 0;

	public const int NumPickupsInEachLevelTotal = 3;
    /// <summary>
    /// GetStarRatingBasedOnTime checks these as strict upper bounds from fastest to slowest, so
    /// they must fall from rating 1 to rating 3.
    /// </summary>
    [SerializeField]
	float m_TimeToCompleteLevelUnderToGetStarRating1 = 40f;
    [SerializeField]
	float m_TimeToCompleteLevelUnderToGetStarRating2 = 30f;
    [SerializeField]
	float m_TimeToCompleteLevelUnderToGetStarRating3 = 20f;
	
    /// <summary>
    /// The time bonus is this value minus the completion time rounded up.
    /// </summary>
    [SerializeField]
	int m_CreditsBonusForTimeCompleted = 40;
    [SerializeField]
	int m_CreditsForCompletingLevelMin = 10;
    [SerializeField]
    int m_CreditsForReachingCertainHeightEndless = 10;
    [SerializeField]
	int m_NewStarRatingBonus = 10;
    [SerializeField]
	int m_StarBonus = 10;
    [SerializeField]
	int m_PickupCollectionBonus = 10;
    [SerializeField]
	int m_NewInjuryMedalBonus = 10;

    public int m_WatchAdCoinAdditional = 50;

    public int m_WatchAdCoinMultiplierFactor = 2;


    public float m_ChanceOfMultiplier = 0.6f;

    public int m_NumLevelsToUnlockForImpossibleMoutainToAppear = 5;
    #endregion

    // CHECKED
    void Awake()
    {
        // The first instance becomes the singleton and persists across scenes; any later one
        // destroys its own GameObject.
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    // CHECKED
    void Start()
    {
        GlobalEvents.OnLeavingMainMenu += HandleEventLeavingMainMenu;
    }

    // CHECKED
    void OnDestroy() // manage events memory
    {
        GlobalEvents.OnLeavingMainMenu -= HandleEventLeavingMainMenu;
    }

	#region AWARDING CREDITS (STAR RATING and other)

	// CHECKED
	public int GetStarRatingBasedOnPickups(int numPickupsCollectedTotalForLevel)
	{
		// The star count equals the pickup count exactly as passed in; with three pickups per
		// level that gives 0 to 3.
		int numTotalPickups = numPickupsCollectedTotalForLevel;
		return numTotalPickups;
	}

	// CHECKED
	public int GetStarRatingBasedOnTime(float timeTookToCompleteLevel)
	{
		// Example with the defaults: 25 s fails < 20 and passes < 30, so it earns 2 stars; exactly
		// 40 s earns 0 stars.
		if (timeTookToCompleteLevel < m_TimeToCompleteLevelUnderToGetStarRating3) // 20 sec
			return 3;
		
		if (timeTookToCompleteLevel < m_TimeToCompleteLevelUnderToGetStarRating2) // 30 sec
			return 2;
		
		if (timeTookToCompleteLevel < m_TimeToCompleteLevelUnderToGetStarRating1) // 40 sec
			return 1;
		
		return 0;
	}

	public int GetStarRatingFirstTimeBonus(int starRating)
	{
        return m_NewStarRatingBonus;
	}

    public int GetStarBonus()
    {
        return m_StarBonus; 
    }
	
	public int GetNumCreditsForCompletingLevel()
	{
		return m_CreditsForCompletingLevelMin;
	}
    public int GetNumCreditsForReachingCertainHeightEndless()
    {
        return m_CreditsForReachingCertainHeightEndless;
    }

    public int GetNumCreditsBonusForTimeCompletedLevel(float timeCompletedIn)
    {
        int creditsBonus = 0;
        // With the defaults, 12.3 s earns 40 - 13 = 27 and exactly 40 s earns 40 - 40 = 0, because
        // only times above the limit are cut off.
        if (timeCompletedIn > m_TimeToCompleteLevelUnderToGetStarRating1) // if exits the 1 star range then no time bonus at all
        {
            creditsBonus = 0;
        }
        else
        {
            creditsBonus = m_CreditsBonusForTimeCompleted - (int)Mathf.Ceil(timeCompletedIn);
        }
        return creditsBonus;
    }

	public InjuryRating GetInjuryRating(int numInjuriesSustained)
	{
		InjuryRating efficiencyRating = InjuryRating.Hospitalised;
		// Counts below Hospitalised are cast straight to the enum value with that number; any
		// higher count is capped at Hospitalised.
		if (numInjuriesSustained < (int)InjuryRating.Hospitalised)
		{
			efficiencyRating = (InjuryRating)numInjuriesSustained;
		}
		return efficiencyRating;
	}
	
	public int GetNumCreditsForInjuries(InjuryRating previousInjuryRating, InjuryRating injuryRating)
	{
		// Should only be called if higher efficiency rating score
		int numCredits = 0;
		// Pays one medal bonus per step of improvement. From 3 to 1 the loop runs for i = 3 and 2,
		// giving 2 × 10 = 20 with the default bonus; an equal or worse rating pays nothing.
		if ((int)injuryRating < (int)previousInjuryRating)
		{
			for (int i = (int)previousInjuryRating; i > (int)injuryRating; i--)
			{
				numCredits += m_NewInjuryMedalBonus;
			}
			
		}
		
		return numCredits;
	}
    #endregion

	// CHECKED
	public int GetNumCreditsForPickupsCollected(int numPickupsCollected)
	{
		// For example, 3 pickups × 10 = 30 with the default bonus.
		return numPickupsCollected * m_PickupCollectionBonus;
	}
    #region CREDITS SPEND

    // CHECKED
    /// <summary>
    /// Is it worth affording?
    /// </summary>
    /// <param name="creditsCostOfPurchase"></param>
    public bool HasEnoughCredits(int creditsCostOfPurchase)
    {
        // Only reads the balance and never deducts; when it is short, this shows a message box and
        // returns false.
        if (creditsCostOfPurchase > P_GameManager.instance.m_GameData.m_NumCredits)
        {
            UIMessageBox.MessageParam msg = new UIMessageBox.MessageParam()
            {
                type = UIMessageBox.MessageType.Message,
                message = ScriptLocalization.Get("Info_NotEnoughFunds"),
                button1 = ScriptLocalization.Get("Info_Button_PurchaseCoin"),
                button1Callback = () =>
                {
                    UIRoot.ShowSubMenu<UICollectionScreen>(CollectionTabPanelState.Package);
                }
            };
            // The endless shortcut button is added only when a last endless level exists and a
            // MapZoneManager is present.
            LevelData endlessLevel = P_GameManager.instance.m_GameData.GetLastEndlessLevelData();
            if (endlessLevel != null && MapZoneManager.instance != null)
            {
                msg.button2 = ScriptLocalization.Get("To_Endless");
                msg.button2Callback = () =>
                {
                    GlobalEvents.OnMenuClose();
                    // In another zone, the zone is closed and the new one selected, and
                    // UIRoot.CallAtNextFrame with a 0.8 s wait selects the level afterwards; in
                    // the current zone the level is selected at once.
                    if (endlessLevel.m_ZoneId != MapZoneManager.instance.m_currentSelectedZone)
                    {
                        GlobalEvents.OnZoneClosed();
                        MapZoneManager.instance.SelectZone(endlessLevel.m_ZoneId, false);
                        UIRoot.CallAtNextFrame(() =>
                        {
                            MapZoneManager.instance.SelectLevel(endlessLevel.m_LevelId);
                        }, new WaitForSeconds(0.8f));
                    }
                    else
                    {
                        MapZoneManager.instance.SelectLevel(endlessLevel.m_LevelId);
                    }
                };
            }
            UIRoot.ShowSubMenu<UIMessageBox>(msg);

            return false;
        }

        return true;
    }

    public bool AttemptPurchaseWithCredits(int creditsCostOfPurchase)
    {
        // Check that customer can afford what im trying to sell him
        if (creditsCostOfPurchase <= P_GameManager.instance.m_GameData.m_NumCredits)
        {
            // A cost equal to the balance leaves 0; listeners get the remaining balance.
            P_GameManager.instance.m_GameData.m_NumCredits -= creditsCostOfPurchase;

            SendEventPuchaseMade(P_GameManager.instance.m_GameData.m_NumCredits);

            return true;
        }

        // When the balance is too low it stays unchanged, and listeners receive the cost instead.
        SendEventFailedPurchase(creditsCostOfPurchase);

        return false;
    }

    public void AwardCredits(int numCreditsAwarded)
    {
        AwardCredits(numCreditsAwarded, false);
    }

    public void AwardCredits(int numCreditsAwarded, bool showCoinParticleAnim)
    {        
        // Adds the credits, requests a save of all data, and then notifies listeners of the new
        // total, in that order.
        P_GameManager.instance.m_GameData.m_NumCredits += numCreditsAwarded;
		P_GameManager.instance.SaveAllDataRequest ();
        SendEventCreditsAwarded(P_GameManager.instance.m_GameData.m_NumCredits, showCoinParticleAnim);
    }

    public void AwardCreditsNoDisplayUpdate(int numCreditsAwarded)
    {
        // Changes the balance without saving or raising OnCreditsAwarded, so displays keep the old
        // value until another event updates them.
        P_GameManager.instance.m_GameData.m_NumCredits += numCreditsAwarded;
    }
    #endregion

    // CHECKED
    void MainMenuCalculateCostToNextUnlock()
	{
		m_CostOfNextCheapestZoneUnlock = 0;
	}

	// CHECKED
	public string MainMenuGetNextCheapestPeakName()
	{
		return "NoZone";
	}

	// CHECKED
	void HandleEventLeavingMainMenu()
	{
		MainMenuCalculateCostToNextUnlock();
	}

    
    #region EVENTS
    // CHECKED
    public void SendEventPuchaseMade(int newCreditsValue)
    {
        if (OnSuccessfulPurchase != null)
        {
            OnSuccessfulPurchase(newCreditsValue);
        }
    }

    // CHECKED
    public void SendEventCreditsAwarded(int newCreditsValue, bool showCoinParticleAnim)
    {
        if (OnCreditsAwarded != null)
        {
            OnCreditsAwarded(newCreditsValue, showCoinParticleAnim);
        }
    }

    /// <summary>
    /// Narrows the long to int with an unchecked cast, so values outside the int range wrap, and it
    /// never asks for the coin animation.
    /// </summary>
    public void SendEventCreditsAwarded(long newCreditsValue) { SendEventCreditsAwarded((int)newCreditsValue, false); }

    public void SendEventFailedPurchase(int creditsCost)
    {
        if (OnFailedPurchase != null)
        {
            OnFailedPurchase(creditsCost);
        }
    }
    #endregion
}

/*
 * Shows the player's credit count and animates changes to it. Purchases and awards arrive as
 * economy events and start a coroutine. The coroutine can rain coin particles first, then shows a
 * signed-change text, then steps the shown number toward the new value one step per frame, with
 * sounds. m_NumCreditsOnLastUpdate holds the number currently shown. A new update stops any
 * running animation and restarts from that partly counted value. A failed purchase only flashes
 * the number.
 */
using UnityEngine;
using UnityEngine.UI;

// Displays a number of credits via a Text component.
public class CreditsDisplay : UIGroup
{
    // Components:
	// -----------

	[SerializeField] Text m_TextNumCredits = null;
    /// <summary>
    /// Shows the signed change, such as "+40", during an animated update.
    /// </summary>
    [SerializeField] Text m_TextCreditsBeingProcessed = null;
    [SerializeField] ParticleSystem m_ParticlesRainingCoins = null;
    [SerializeField] UIGroup m_AddCreditsGroup = null;

    // Animated credits UI change:
	// ---------------------------
    [SerializeField] int m_NumCreditsToChangeByPerFrame = 1;
    [SerializeField] float m_CreditsBeingProcessedTimeFadeIn = 0.15f;
    [SerializeField] float m_CreditsBeingProcessedTimeFadeOut = 1.3f;

    string m_UpdateCreditsSoundSpending = "event:/FX/UI/SpendCoins";
    string m_UpdateCreditsSoundAwarding = "event:/FX/UI/AwardCoins";
    /// <summary>
    /// Kept so that an interrupting update can send these events the "stop" parameter.
    /// </summary>
    FMOD.Studio.EventInstance m_SoundEventRainingCoins;
    FMOD.Studio.EventInstance m_SoundEventAwardingCoins;

    // Particle system:
    // ----------------
    [SerializeField] int m_MaxNumFramesToTakeForAnim = 150;
    [SerializeField] int m_NumParticlesToRainPerSecondNormal = 50;
    [SerializeField] float m_MaxTimeToRainParticlesFor = 3.0f;
    [SerializeField] int m_NumParticlesToRainPerSecondMax = 200;
    [SerializeField] float m_DelayBeforeUpdatingCreditsAfterFinishEmittingRainingCoins = 0.8f;

    // Member vars:
	// ------------
    Coroutine m_CR_UpdateCreditsAnimated;
    /// <summary>
    /// The value on screen, not the target. After an interruption the next animation starts from
    /// here.
    /// </summary>
    int m_NumCreditsOnLastUpdate;

    protected override void Awake()
    {
        base.Awake();
        Util.WarnIfObjectNull(() => m_TextNumCredits);
        Util.WarnIfObjectNull(() => m_TextCreditsBeingProcessed);
    }

    protected override void Start()
    {
        base.Start();
        P_EconomyManager.OnSuccessfulPurchase += HandleEventSuccessfulPurchase;
        P_EconomyManager.OnCreditsAwarded += HandleEventCreditsAwarded;
        P_EconomyManager.OnFailedPurchase += HandleEventFailedPurchase;
    }

    void OnDestroy()
    {
        P_EconomyManager.OnSuccessfulPurchase -= HandleEventSuccessfulPurchase;
        P_EconomyManager.OnCreditsAwarded -= HandleEventCreditsAwarded;
        P_EconomyManager.OnFailedPurchase -= HandleEventFailedPurchase;
    }

    public void Initialise( int numCredits )
    {
        m_TextNumCredits.text = numCredits.ToString();
        m_NumCreditsOnLastUpdate = numCredits;
        m_TextCreditsBeingProcessed.enabled = false;
        
        if (m_AddCreditsGroup)
        {
            m_AddCreditsGroup.SetActiveState(true);
        }
    }

    public void SetAddCreditsGroupActiveState( bool activeState )
    {
        m_AddCreditsGroup.SetActiveState( activeState );
    }

    /// <summary>
    /// Sets the number with no animation. A running animation keeps stepping from this value toward
    /// its own target.
    /// </summary>
    public void SetCreditValueDirectly( int newCreditsValue )
    {
        m_TextNumCredits.text = newCreditsValue.ToString();
        m_NumCreditsOnLastUpdate = newCreditsValue;
    }

    public void UpdateCreditsValue( int newCreditsValue )
    {
        // Defaults to showing the signed-change text without raining coins.
        UpdateCreditsValue(newCreditsValue, true, false);
    }

    public void UpdateCreditsValue( int newCreditsValue, bool showCreditsProcessedText)
    {    	
    	UpdateCreditsValue(newCreditsValue, showCreditsProcessedText, false);
    }

    public void UpdateCreditsValue( int newCreditsValue, bool showCreditsProcessedText, bool showParticleAnimRainingCoins )
    {    	
        // A target equal to the shown value, or a negative target, is rejected with a log message
        // and changes nothing.
        if (newCreditsValue == m_NumCreditsOnLastUpdate)
        {
            Debug.LogWarning( "Trying to update credits display to " + newCreditsValue + " but that's it's current value anyway. Doing nothing." );
            return;
        }

        if (newCreditsValue < 0)
        {
            Debug.LogError( "Trying to update credits to negative value: " + newCreditsValue + ". Doing nothing." );
            return;
        }
    
        // Interrupting stops the particles, sends "stop" to any sound still playing and hides the
        // change text. The shown value stays where the counting reached.
        if (m_CR_UpdateCreditsAnimated != null)
        {
            StopCoroutine( m_CR_UpdateCreditsAnimated );

            m_ParticlesRainingCoins.Stop();
            m_ParticlesRainingCoins.Clear();

            if (m_SoundEventRainingCoins.isValid() && SoundManager.Instance.IsPlaying( m_SoundEventRainingCoins ))
            {
                SoundManagerParameter paramStopWinCoins = new SoundManagerParameter( "stop", 1 );
                SoundManager.Instance.UpdateEventParameter( m_SoundEventRainingCoins, paramStopWinCoins );
            }
            if (m_SoundEventAwardingCoins.isValid() && SoundManager.Instance.IsPlaying( m_SoundEventAwardingCoins ))
            {
                SoundManagerParameter paramStopWinCoins = new SoundManagerParameter( "stop", 1 );
                SoundManager.Instance.UpdateEventParameter( m_SoundEventAwardingCoins, paramStopWinCoins );
            }

            // Anim not currently running, but text might be visible. Hide it.
            m_TextCreditsBeingProcessed.enabled = false;
        }

        // Unity cannot start a coroutine on an inactive GameObject, so an inactive display jumps
        // straight to the new value.
        if (gameObject.activeInHierarchy)
        {
            m_CR_UpdateCreditsAnimated = StartCoroutine( CR_UpdateCreditsAnimated( newCreditsValue, showCreditsProcessedText, showParticleAnimRainingCoins ) );
        }
        else
        {
            // Obj isn't active, don't do a fancy xfer anim, just update text.
            m_TextNumCredits.text = newCreditsValue.ToString();
            m_NumCreditsOnLastUpdate = newCreditsValue;
            m_TextCreditsBeingProcessed.enabled = false;
        }
    }
    
    System.Collections.IEnumerator CR_UpdateCreditsAnimated( int newCreditsValue, bool showCreditsProcessedText, bool showParticleAnimRainingCoins )
    {
        int numCreditsToChangePerFrame = m_NumCreditsToChangeByPerFrame;

        float rainingCoinsParticleEmitDuration = 0.0f;
        float rainingCoinsRate = m_NumParticlesToRainPerSecondNormal;

        // Initial pause:
        yield return new WaitForEndOfFrame();

        
        // Show the transfer text
        {
            string preCreditString;
            int creditDifference;
            
            string updateCreditsSound;

            // Get Positive or negative char when we displaying "the credits procesing" message
            if (m_NumCreditsOnLastUpdate > newCreditsValue)
            {
                // The difference is always positive here; the localised symbol carries the sign.
                // Spending and gaining also use different sounds.
                preCreditString = I2.Loc.ScriptLocalization.Hud_MinusSymbolForLossOfCredits;
                creditDifference = m_NumCreditsOnLastUpdate - newCreditsValue;
            
                updateCreditsSound = m_UpdateCreditsSoundSpending;
            }
            else
            {
                preCreditString = I2.Loc.ScriptLocalization.Hud_PlusSymbolForGainingCredits;
                creditDifference = newCreditsValue - m_NumCreditsOnLastUpdate;
                
                updateCreditsSound = m_UpdateCreditsSoundAwarding;
                
                // Coins only rain on gains.
                if ( showParticleAnimRainingCoins )
                {
                    // At the normal rate of 50 per second, a gain of 100 emits for 2 seconds. A
                    // gain of 400 would need 8 seconds, so it is capped at 3, and the rate becomes
                    // 400/3 ≈ 133 per second, which is within the 200 cap.
                    rainingCoinsParticleEmitDuration = creditDifference / (float)m_NumParticlesToRainPerSecondNormal;
                    
                    if ( rainingCoinsParticleEmitDuration > m_MaxTimeToRainParticlesFor )
                    {
                        rainingCoinsParticleEmitDuration = m_MaxTimeToRainParticlesFor;

                        rainingCoinsRate = creditDifference / rainingCoinsParticleEmitDuration;
                        if ( rainingCoinsRate > m_NumParticlesToRainPerSecondMax )
                        {
                            rainingCoinsRate = m_NumParticlesToRainPerSecondMax;
                        }
                    }
                    
                    ParticleSystem.MainModule mainModule = m_ParticlesRainingCoins.main;
                    mainModule.duration = rainingCoinsParticleEmitDuration;
                    var emissionRateCurve = m_ParticlesRainingCoins.emission.rateOverTime;
                    emissionRateCurve.constant = rainingCoinsRate;
                    m_ParticlesRainingCoins.Play();
                    
                    m_SoundEventRainingCoins = SoundManager.Instance.PlayEvent( "event:/FX/UI/WinCoins", transform );
                    // The count does not start moving until emission has finished.
                    yield return new WaitForSeconds( rainingCoinsParticleEmitDuration );
                    SoundManagerParameter paramStopWinCoins = new SoundManagerParameter( "stop", 1 );
                    SoundManager.Instance.UpdateEventParameter( m_SoundEventRainingCoins, paramStopWinCoins );
                }
            }
            
            // This pause applies whenever the flag is set, including spends, where no particles
            // were emitted.
            if ( showParticleAnimRainingCoins )
            {
                yield return new WaitForSeconds( m_DelayBeforeUpdatingCreditsAfterFinishEmittingRainingCoins );
            }

            if (showCreditsProcessedText)
            {    
                m_TextCreditsBeingProcessed.enabled = true;
                m_TextCreditsBeingProcessed.text = preCreditString + creditDifference;
                // Fades the change text in over the fade-in time, then starts fading it out and
                // disables it.
                m_TextCreditsBeingProcessed.CrossFadeAlpha( 1, m_CreditsBeingProcessedTimeFadeIn, false );

                yield return new WaitForSeconds( m_CreditsBeingProcessedTimeFadeIn );

                m_TextCreditsBeingProcessed.CrossFadeAlpha( 0, m_CreditsBeingProcessedTimeFadeOut, false );
                m_TextCreditsBeingProcessed.enabled = false;
            }
            
            m_SoundEventAwardingCoins = SoundManager.Instance.PlayEvent( updateCreditsSound, transform );
            
            // Just incase the credits difference is massive, we want to cap the time for the anim to a couple of seconds:
            if (Mathf.Abs( creditDifference ) / numCreditsToChangePerFrame > m_MaxNumFramesToTakeForAnim)
            {
                numCreditsToChangePerFrame = Mathf.Abs( creditDifference ) / m_MaxNumFramesToTakeForAnim;
            }
        }

        // Doubling the step halves the number of frames the count needs when frames are slow.
        if (OptimizeManager.GetOptimize( OptimizeKey.LowFPS ) || OptimizeManager.PowerSavingMode)
        {
            numCreditsToChangePerFrame *= 2;
        }

        // Num Displayed Credits Animated Change:
		// ==============
        bool creditValuesAreTheSame = false;
        while (creditValuesAreTheSame == false)
        {
            // Don't exceed target value.
            if (m_NumCreditsOnLastUpdate > newCreditsValue)
            {
                m_NumCreditsOnLastUpdate = m_NumCreditsOnLastUpdate - numCreditsToChangePerFrame;
                // Overshoot is clamped to the target. Counting 100 down to 85 in steps of 6 shows
                // 94, then 88, then 85.
                if (m_NumCreditsOnLastUpdate < newCreditsValue)
                {
                    m_NumCreditsOnLastUpdate = newCreditsValue;
                    creditValuesAreTheSame = true;
                }
            }
            else if (m_NumCreditsOnLastUpdate < newCreditsValue)
            {
                m_NumCreditsOnLastUpdate = m_NumCreditsOnLastUpdate + numCreditsToChangePerFrame;
                if (m_NumCreditsOnLastUpdate > newCreditsValue)
                {
                    m_NumCreditsOnLastUpdate = newCreditsValue;
                    creditValuesAreTheSame = true;
                }
            }
            else
            {
                // Covers a step that landed exactly on the target: the loop runs one more frame
                // and then stops.
                creditValuesAreTheSame = true;
            }

            m_TextNumCredits.text = m_NumCreditsOnLastUpdate.ToString();
            yield return new WaitForEndOfFrame();
        }

        // The awarding sound gets "stop" first and is force-stopped two seconds later.
        SoundManagerParameter paramStop = new SoundManagerParameter( "stop", 1 );
        SoundManager.Instance.UpdateEventParameter( m_SoundEventAwardingCoins, paramStop );

        yield return new WaitForSeconds( 2.0f );
        
        SoundManager.Instance.StopEvent( m_SoundEventAwardingCoins );
    }

    System.Collections.IEnumerator CR_FailedPurchaseNotifier( int creditsTriedToSpend )
    {
        float flashRate = 0.15f;
        // Three fade-out and fade-in pairs, 0.15 seconds each, which ends fully visible.
        m_TextNumCredits.CrossFadeAlpha( 0, flashRate, false );
        yield return new WaitForSeconds(flashRate);
        m_TextNumCredits.CrossFadeAlpha( 1, flashRate, false );
        yield return new WaitForSeconds(flashRate);
        m_TextNumCredits.CrossFadeAlpha( 0, flashRate, false );
        yield return new WaitForSeconds(flashRate);
        m_TextNumCredits.CrossFadeAlpha( 1, flashRate, false );
        yield return new WaitForSeconds(flashRate);
        m_TextNumCredits.CrossFadeAlpha( 0, flashRate, false );
        yield return new WaitForSeconds(flashRate);
        m_TextNumCredits.CrossFadeAlpha( 1, flashRate, false );
    }

    void HandleEventSuccessfulPurchase( int newCreditsValue )
    {
    	UpdateCreditsValue( newCreditsValue );
    }

    void HandleEventCreditsAwarded( int newCreditsValue, bool showCoinParticleAnim )
    {
        UpdateCreditsValue( newCreditsValue, true, showCoinParticleAnim );
    }

    void HandleEventFailedPurchase( int creditsCost )
    {
        // Started by name with the cost as its argument, so the coroutine's name must not change.
        StartCoroutine( "CR_FailedPurchaseNotifier", creditsCost );
    }

    public void ButtonOpenShop()
    {
        // The shop button does nothing until the tutorial's forced guide has ended. After that it
        // logs two analytics events and opens the Package tab.
        if (!TutorialManager.Instance.IsForceGuideEnd())
            return;

        P_AnalyticsManager.ButtonClick("behavior.shop.AddCoin");
        P_AnalyticsManager.instance.CustomEvent("ButtonCoinAddToShop");

        UIRoot.ShowSubMenu<UICollectionScreen>(CollectionTabPanelState.Package, false);
    }
}

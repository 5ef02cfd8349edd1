/*
 * Builds one star icon per anchor transform and shows how many of them are earned, either at once
 * or as a timed sequence. GenerateStar runs in Awake and again lazily from SetInitialLevel and
 * SetInitialStarRating, and its guard means the icons are only made once; the other methods index
 * m_StarIcons, so they need it to exist. A rating is a 1-based count: star i (index i-1) shows as
 * earned when i <= rating. The animated paths run as coroutines that space the stars evenly across
 * m_AnimTimeForBringingInStarsOneByOne.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 訂製のスターアイコン（５角形とかの図形です）の見た目と
/// スターを増やしていくアニメーションを担当するスクリプト
/// </summary>

public class LevelStarRating : UIGroup {

    	[SerializeField] StarIcon m_Prefab_StarIcon;
    	/// <summary>
    	/// Once generated, its length equals m_StarPositionAnchors.Length; it stays null when no
    	/// anchors are set.
    	/// </summary>
    	StarIcon[] m_StarIcons;	// These are generated at runtime
    
    	[SerializeField] Transform[] m_StarPositionAnchors;

    	/// <summary>
    	/// Total seconds for the whole sequence, not per star; the coroutines divide it by the star
    	/// count.
    	/// </summary>
    	[SerializeField] float m_AnimTimeForBringingInStarsOneByOne = 0.9f;

    protected override void Awake()
    {
        base.Awake();
        GenerateStar();
    }

    // Generates star/gem game objects at runtime
    void GenerateStar()
    {
        // Don't generate them twice
        if (m_StarIcons != null) {
            return;
        }

        int numStars = m_StarPositionAnchors.Length;

        if (numStars == 0) {
            Debug.LogWarning("Star positions have not been set, array is zero. Can't make any stars");
            return;
        }

        m_StarIcons = new StarIcon[numStars];

        for (int i = 0; i < numStars; i++) {
            m_StarIcons[i] = Instantiate(m_Prefab_StarIcon);
            // Passing false for worldPositionStays makes the icon take the anchor's local layout
            // instead of keeping its spawn position.
            m_StarIcons[i].gameObject.transform.SetParent(m_StarPositionAnchors[i], false);
            // Each new icon starts unearned.
            m_StarIcons[i].SetStarState(false);
        }
    }

    public void SetInitialLevel(LevelData levelData)
    {
        GenerateStar();

        // These defaults apply when levelData or its config is null: Normal type and zero stars.
        LevelType levelType = LevelType.Normal;
        int numCollectablesEarned = 0;

        if (levelData != null) {

            // The count of collected pickups is used directly as the star rating.
            numCollectablesEarned = levelData.GetNumPickupsCollected();
            if (levelData.Config() != null) {
                levelType = levelData.Config().leveltype;
            }
            
        }

        // set the star type of each star
        for (int i = 0; i < m_StarPositionAnchors.Length; i++) {
            m_StarIcons[i].SetStarIconType(levelType);
        }

        // specify how many stars should be shown
        SetInitialStarRating(numCollectablesEarned);
    }

    // Make a set number of stars appear
    public void SetInitialStarRating(int rating)
    {
        if (m_StarIcons == null) {
            GenerateStar();
        }

        if (rating > m_StarIcons.Length) {
            Debug.LogWarning("Trying to set a star rating of " + rating + " when the num of stars is only " + m_StarIcons.Length);
        }

        for (int i = 0; i < m_StarIcons.Length; i++) {
            // Example with 3 stars and rating 2: indexes 0 and 1 show earned and index 2 shows
            // unearned. A rating above the count lights every star after the warning, and zero or
            // a negative rating lights none.
            if (i + 1 <= rating) {
                m_StarIcons[i].SetStarState(true);
            } else {
                m_StarIcons[i].SetStarState(false);
            }
        }
    }

    // Make a certain number of star icons fade in one by one
    public void MakeStarsAppearOneByOne(int rating)
    {
        if (rating > m_StarIcons.Length) {
            Debug.LogWarning("Trying to set a star rating of " + rating + " when the num of stars is only " + m_StarIcons.Length);
        }

        StartCoroutine("CR_BringInStarsOneByOne", rating);
    }

    /// <summary>
    /// Every star is reset first, then each one appears in order, as earned or grey, with a wait
    /// after each, including the last.
    /// </summary>
    IEnumerator CR_BringInStarsOneByOne(int rating)
    {
        for (int i = 0; i < m_StarIcons.Length; i++) {
            m_StarIcons[i].SetStarState(false);
        }

        // Example: 0.9 seconds over 3 stars gives 0.3 seconds between stars.
        float fadeTimePerStar = m_AnimTimeForBringingInStarsOneByOne / m_StarIcons.Length;

        for (int i = 0; i < m_StarIcons.Length; i++) {
            if (i + 1 <= rating) {
                m_StarIcons[i].MakeEarnedStarAppear(true, true);
            } else {
                m_StarIcons[i].MakeGreyStarAppear(true, true);
            }

            yield return new WaitForSeconds(fadeTimePerStar);
        }
    }

    public void MakeNewlyEarnedStarsAppearOneByOne(int previousStarRating, int newStarRating)
    {
        if (newStarRating > m_StarIcons.Length) {
            Debug.LogWarning("Trying to set a star rating of " + newStarRating + " when the num of stars is only " + m_StarIcons.Length);
        }

        StartCoroutine(CR_BringInNewlyEarnedStarsOneByOne(previousStarRating, newStarRating));
    }

    /// <summary>
    /// Shows the previous rating instantly, pauses 0.4 seconds, then animates only stars
    /// previousStarRating+1 through newStarRating.
    /// </summary>
    IEnumerator CR_BringInNewlyEarnedStarsOneByOne(int previousStarRating, int newStarRating)
    {
        // set the star visibility of each star
        SetInitialStarRating(previousStarRating);

        // to enable enough time to view the stars they have previously got well.
        yield return new WaitForSeconds(0.4f);
        
        float fadeTimePerStar = m_AnimTimeForBringingInStarsOneByOne / m_StarIcons.Length;

        // Example: previous 1, new 3 skips star 1 and animates stars 2 and 3, with a wait after
        // each. When new <= previous, nothing animates.
        for (int i = 1; i <= newStarRating; i++) {		// > starNum num is 1 - n
            if (previousStarRating >= i) {				// if the star has already been earned.
                continue;
            }
            // make the newly earned star appear with animation
            MakeStarAppear(i, true, true);

            // waitforseconds for playing the next animation evenly
            yield return new WaitForSeconds(fadeTimePerStar);
        }
    }

    public void MakeStarAppear(int starNum, bool playAnimation, bool playSound)
    {
        // This overload plays the scale animation by default.
        MakeStarAppear(starNum, playAnimation, playSound, true);
    }

    public void MakeStarAppear(int starNum, bool playAnimation, bool playSound, bool playScaleAnim)
    {
        // starNum is 1-based; any value outside 1..length logs a warning and changes nothing.
        if (starNum <= 0) {
            Debug.LogWarning("starNum " + starNum + " is invalid as it's less than 1. Num of stars is " + m_StarIcons.Length);
            return;
        }

        if (starNum > m_StarIcons.Length) {
            Debug.LogWarning("Trying to make star " + starNum + " appear but the num of stars is only " + m_StarIcons.Length);
            return;
        }

        // The 1-based number is passed on to the icon as well as being used for the index.
        m_StarIcons[starNum-1].MakeEarnedStarAppear(
                    playAnimation, playSound, playScaleAnim, starNum);
    }
}

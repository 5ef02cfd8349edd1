/*
 * Cloud and platform options inside the settings menu. It always shows the Android icons for
 * cloud, leaderboard and achievements and hides the iOS ones. The cloud on/off image is chosen
 * from the login state in CloudDataManager. The cloud button logs in or out depending on the
 * current state, and the icons change only when the callback reports success. The achievement and
 * leaderboard buttons request a login if needed before opening their views.
 */
using UnityEngine;
using UnityEngine.UI;

//~~~~~~~~~

public class OtherOptions : UIGroup
{
	[SerializeField] Image m_ImageICloudOnAndroid;
	[SerializeField] Image m_ImageICloudOnIOS;
	[SerializeField] Image m_ImageICloudOff;
	[SerializeField] Image m_ImageICloudIOSOff;
	[SerializeField] Image m_ImageRankIos;
	[SerializeField] Image m_ImageRankAndroid;
	[SerializeField] Image m_ImageAchieveIos;
	[SerializeField] Image m_ImageAchieveAndroid;
    #region

    //------

    protected override void Awake()
	{
		base.Awake();
		
		Util.WarnIfObjectNull(() => m_ImageICloudOnIOS);
		Util.WarnIfObjectNull(() => m_ImageICloudOnAndroid);
		Util.WarnIfObjectNull(() => m_ImageICloudOff);				
		Util.WarnIfObjectNull(() => m_ImageRankIos);			
		Util.WarnIfObjectNull(() => m_ImageRankAndroid);				
		Util.WarnIfObjectNull(() => m_ImageAchieveIos);				
		Util.WarnIfObjectNull(() => m_ImageAchieveAndroid);	
	}
    
	//---------
	
    protected override void Start()
    {
    	base.Start();

		UpdateICloudVisuals(CloudDataManager.IsLogin);
	}
    
	//------------
	
	void UpdateICloudVisuals(bool isLogin)
	{
		// Only the Android cloud pair depends on login; every other image is fixed here.
		m_ImageICloudOnIOS.gameObject.SetActive(false);
		m_ImageICloudIOSOff.gameObject.SetActive(false);

		m_ImageRankIos.gameObject.SetActive(false);
		m_ImageAchieveIos.gameObject.SetActive(false);

		m_ImageRankAndroid.gameObject.SetActive(true);
		m_ImageAchieveAndroid.gameObject.SetActive(true);

		// Exactly one of the two Android cloud images is active after each update.
		if (isLogin)
		{
			m_ImageICloudOff.gameObject.SetActive(true);
			m_ImageICloudOnAndroid.gameObject.SetActive(false);
		}
		else
		{
			m_ImageICloudOff.gameObject.SetActive(false);
			m_ImageICloudOnAndroid.gameObject.SetActive(true);
		}
	}
	
	//---------
	
	public void ButtonToggleICloud()
	{
		P_AnalyticsManager.instance.CustomEvent("ButtonICloud");
		if (!CloudDataManager.IsLogin)
		{
			CloudDataManager.Login(OnLoginCallback);
		}
		else
		{
			CloudDataManager.Logout(OnLoginOutCallback);
		}
	}

	//------
	
	void OnLoginCallback(bool callback)
	{
		// A failed login leaves the icons as they were; the logout callback behaves the same way.
		if (callback)
		{
			UpdateICloudVisuals(true);
		}
	}

	//----------
	
	void OnLoginOutCallback(bool callback)
	{
		if (callback)
		{
			UpdateICloudVisuals(false);
		}
	}

	//-------------
	//OTHER OPTIONS
	
	public void ButtonAchieve()
	{
	    if (!CloudDataManager.IsLogin)
        {
            CloudDataManager.Login(OnLoginCallback);
        }
        // The achievement view opens right after the login request, not from its callback; the
        // leaderboard button does the same.
        P_AchievementManager.instance.ShowAchievement();
	}

	//-------
	
	public void ButtonRank()
	{
	    if (!CloudDataManager.IsLogin)
        {
            CloudDataManager.Login(OnLoginCallback);
        }
        P_AchievementManager.instance.ShowLeadboard();

		P_AnalyticsManager.ButtonClick("behavior.mainPage.Leaderboard");
	}

    #endregion
}

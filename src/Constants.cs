/*
 * Holds string names and keys shared across the game: collision object names, ids that mark
 * nothing-yet states, PlayerPrefs keys, localization keys and their parameter names, mesh config
 * and scene names, UI object names, the save file name and store product ids. Most are const and
 * compiled into callers, while the m_LKEY_ and m_LOC_ entries are static fields that can be
 * reassigned at runtime.
 */
using UnityEngine;

public static class Constants	//static so it cannot be attached to a GameObject
{

    public const string m_CollisionMain = "Collision_Main";
    public const string m_CollisionDead = "Collision_Dead";
    public const string m_CollisionTrigger = "Collision_Trigger";
    public const string m_CollisionBackground3D = "Collision_Background3D";
    public const string m_CollisionEnvironment2D = "Collision_Env2D";
    public const string m_CollisionEnvironment3D = "Collision_Env3D";
    public const string m_PolyMeshMainMesh = "PolySprite_Mesh";
    public const string m_PolyMesh3DColliderMesh = "PolyMesh3DCollider_Mesh";
	


	/// <summary>
	/// These values go where a level, scene or zone id would otherwise be; GameData.SetDefaults
	/// stores three of them, so no real id may equal one.
	/// </summary>
	public const string m_LastLevelInZone = "lastLevelInZone";
	public const string m_LastLevelInGame = "finalLevel";
	public const string m_NoPreviousScene = "NoPreviousScene";
	public const string m_NoNextLevel = "NoNextLevel";
	public const string m_NoSceneFound = "NoScene";
	public const string m_NoPreviouslyLoadedScene = "NoLevel";
	public const string m_NoPreviouslyPlayedLevel = "NoPlayedLevel";
	public const string m_NoPreviouslyUnlockedLevel = "NoUnlockedLevel";
	public const string m_NoPreviouslyUnlockedZone = "NoUnlockedZone";

	public const string m_UiPackingTag = "Flat UI";

	/// <summary>
	/// Keys under which sound, music, power saving and language settings are stored in PlayerPrefs;
	/// m_DefaultLanguageCode is a language code in culture-name form.
	/// </summary>
	public const string m_PlayerPrefsSoundVolume = "SoundVolume";
	public const string m_PlayerPrefsMusicVolume = "MusicVolume";
	public const string m_PlayerPrefsPowerSaving = "PowerSaving";
	public const string m_PlayerPrefsLanguage = "Language";
	public const string m_DefaultLanguageCode = "en-US";

	public const string m_ScrollRectViewport = "Viewport";
	public const string m_ScrollRectMapZone = "MapZone";

	public const string m_InvalidProductID = "NoProductIDSet";
	public const string m_NoLastProductPurchased = "NoProduct";
	public const string m_NoCurrentZone = "NoZone";


    /// <summary>
    /// Localization keys; unlike the const entries these are static fields whose values can change
    /// at runtime.
    /// </summary>
    public static string m_LKEY_LevelIntro_ObjectiveCompleteLevelInTimeLimit = "LevelIntro_ObjectiveCompleteLevelInTimeLimit";
    public static string m_LKEY_LevelIntro_ObjectiveReachTopUnderInjuryLimit = "LevelIntro_ObjectiveReachTopUnderInjuryLimit";
    public static string m_LKEY_MainMenu_CurrencyShop_PercentFree = "MainMenu_CurrencyShop_PercentFree";
    public static string m_LKEY_MainMenu_CurrencyShop_Remove_Ads = "MainMenu_CurrencyShop_Remove_Ads";
    public static string m_LKEY_MainMenu_Dialogue_NeedMoreCoins = "MainMenu_Dialogue_NeedMoreCoins";


    /// <summary>
    /// Parameter names substituted into localized text, such as a time, an injury count or a coin
    /// count.
    /// </summary>
    public static string m_LOC_Param_Time = "TIME";
    public static string m_LOC_Param_NumInjuries = "NUM_INJURIES";
    public static string m_LOC_Param_PercentageExtra = "PERCENTAGE";
    public static string m_LOC_Param_NumCoins = "NUM_COINS";
    public static string m_LOC_Param_StageNum = "STAGE_NUM";
	public const string m_MeshGenRockBlockages = "rockblockages";
	public const string m_MeshGenBackWall = "rockbackwall";

	public const string m_EndlessSingleSceneTestName = "SingleSceneTest";

	/// <summary>
	/// Back wall and front blockage mesh configs come in matching per-theme pairs; the Cool variant
	/// carries no theme prefix.
	/// </summary>
	public const string m_MeshConfig_First_RockBackWall = "First_LayerBack_RockBackWall";
	public const string m_MeshConfig_Warm_RockBackWall  = "Warm_LayerBack_RockBackWall";
	public const string m_MeshConfig_Cool_RockBackWall  = "LayerBack_RockBackWall";

	public const string m_MeshConfig_Sand_RockBackWall = "Sand_LayerBack_RockBackWall";
	public const string m_MeshConfig_Lava_RockBackWall = "Volcano_LayerBack_RockBackWall";
	public const string m_MeshConfig_CNY_RockBackWall = "CNY_LayerBack_RockBackWall";

	public const string m_MeshConfig_First_RockBlockages = "First_LayerFront_RockBlockages";
	public const string m_MeshConfig_Warm_RockBlockages  = "Warm_LayerFront_RockBlockages";
	public const string m_MeshConfig_Cool_RockBlockages  = "LayerFront_RockBlockages";

	public const string m_MeshConfig_Sand_RockBlockages = "Sand_LayerFront_RockBlockages";
	public const string m_MeshConfig_Lava_RockBlockages = "Volcano_LayerFront_RockBlockages";
	public const string m_MeshConfig_CNY_RockBlockages = "CNY_LayerFront_RockBlockages";

	public const float m_DoubleClickTime = 0.25f;

	public const string m_MainCanvas = "MainCanvas";
	public const string m_UICamera = "UICamera";
	public const string m_MapScrollRect = "MapScrollRect";

    public const string m_AnimationStateNoMotion = "NoMotion";

    public const string m_GiveGadgetDes = "Gadget_More1";
	public const string m_ColonBetweenSentence = ": ";
	public const string m_MissionDescPrefix = "Mission_Desc_";

	/// <summary>
	/// Begins with a slash so it can be appended directly to a directory path, as can
	/// m_PrivateDirForIOS.
	/// </summary>
	public const string m_SaveDataFileName = "/SaveData.dat";

	public const string m_PrivateDirForIOS = "/private";
	/// <summary>
	/// The base level name begins with m_EndlessBaseLevelPrefix, matching the EB_ naming that
	/// prefix marks.
	/// </summary>
	public const string m_EndlessBaseLevelNameM2E1 = "EB_EndlessBase_M2E1";

	public const string m_EndlessLevelPrefix = "EL_";
	public const string m_EndlessBaseLevelPrefix = "EB_";
	/// <summary>
	/// The four coin package ids differ only in their trailing number; the gift pack id below also
	/// appears in GameData's default gift pack string.
	/// </summary>
	public const string m_ProductID_CoinsPackage1 = "com.vallanix.hangline.coinspackage1";
	public const string m_ProductID_CoinsPackage2 = "com.vallanix.hangline.coinspackage2";
	public const string m_ProductID_CoinsPackage3 = "com.vallanix.hangline.coinspackage3";
	public const string m_ProductID_CoinsPackage4 = "com.vallanix.hangline.coinspackage4";
	public const string m_InAPP_ProductID_com_valdedor_hangline_packagecombo1 = "com.valdedor.hangline.packagecombo1";
}

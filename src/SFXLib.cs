/*
 * Builds event path strings for sound effects and music by joining a root, a subfolder and a key,
 * so callers get a full path from a property or method. FX gives fixed paths as properties and
 * gender-dependent survivor paths as methods. Music also hands out playlist tracks in rotation
 * through static index fields that last for the process and are shared by every caller, so each
 * read of a rotating member changes what the next read returns.
 */
using UnityEngine;
using System.Security.Cryptography;


public class SFXLib
{
    public class FX
    {
        /// <summary>
        /// Every FX path starts with this root; LevelFailed yields "event:/FX/Level/LevelFailed".
        /// </summary>
        public const string K_FX_ROOT = "event:/FX/";
        static string PathLevel(string key)
        {
            return K_FX_ROOT + "Level/" + key;
        }
        public static string LevelFailed { get { return PathLevel("LevelFailed"); } }
        //helicopter.
        public static string HeliFlying { get { return PathLevel("HeliFlying"); } }
        public static string HeliHookGrabbingSurvivor { get { return PathLevel("HeliHookGrabbingSurvivor"); } }
        //Grab Boost-Up Pickup.
        public static string GrabbedPickup { get { return PathLevel("GrabbedPickup"); } }
        //levelElements. who need interactive when grab contact.
        public static string GrabbedPickupItem { get { return PathLevel("GrabbedPickupItem"); } }
        public static string NewsReportArrives { get { return PathLevel("NewsReportArrives"); } }


        static string PathGadgets(string key)
        {
            return K_FX_ROOT + "Gadgets/" + key;
        }

        public static string Gadgets_JetPackStart { get { return PathGadgets("JetPackStart"); } }
        public static string Gadgets_JetPackThruster { get { return PathGadgets("JetPackThruster"); } }
        public static string Gadgets_ExtraGripHookActivate { get { return PathGadgets("ExtraGripHookActivate"); } }
        public static string Gadgets_InflatableBallInflate { get { return PathGadgets("InflatableBallInflate"); } }
        public static string Gadgets_InflatableBallPop { get { return PathGadgets("InflatableBallPop"); } }

        public static string Gadgets_RepulsorActivate { get { return PathGadgets("RepulsorActivate"); } }
        public static string Gadgets_RadarBeep { get { return PathGadgets("RadarBeep"); } }


        static string PathUI(string key)
        {
            return K_FX_ROOT + "UI/" + key;
        }
        public static string EquipGadget { get { return PathUI("EquipGadget"); } }
        public static string ActivateGadget { get { return PathUI("ActivateGadget"); } }
        public static string MissionFailed { get { return PathUI("MissionFailed"); } }
        public static string MissionComplete { get { return PathUI("MissionComplete"); } }
        public static string MissionTimerCountingUp { get { return PathUI("MissionTimerCountingUp"); } }
        public static string MissionStatusUpdate { get { return PathUI("MissionStatusUpdate"); } }
        public static string AwardCoins { get { return PathUI("AwardCoins"); } }

        /// <summary>
        /// Property names and event keys can differ: ButtonNormal plays "Select" and ButtonCancel
        /// plays "CloseButton".
        /// </summary>
        public static string ButtonNormal { get { return PathUI("Select"); } }
        public static string ButtonCancel { get { return PathUI("CloseButton"); } }
        public static string UnlockNewLevel { get { return PathUI("UnlockNewLevel"); } }
        public static string DailyLoginEarnSingleCoin { get { return PathUI("DailyLoginEarnSingleCoin"); } }
        public static string OpenChest { get { return PathUI("OpenChest"); } }
        public static string NegativeTap { get { return PathUI("NegativeTap"); } }

        /// <summary>
        /// Female voices use a Female/ subfolder and every other gender the shared folder;
        /// Survivor_Rescued(MemberGender.Female) gives "event:/FX/Survivors/Female/Rescued", while
        /// Male gives "event:/FX/Survivors/Rescued".
        /// </summary>
        static string PathSurvivors(string key, MemberGender gender = MemberGender.Male)
        {
            string subfolder = gender == MemberGender.Female ? "Female/" : string.Empty;
            return K_FX_ROOT + "Survivors/" + subfolder + key;
        }
        public static string Survivor_ShoutingForHelp(MemberGender gender) { return PathSurvivors("ShoutingForHelp", gender); }
        public static string Survivor_Panicking(MemberGender gender) { return PathSurvivors("Panicking", gender); }
        public static string Survivor_Rescued(MemberGender gender) { return PathSurvivors("Rescued", gender); }
        public static string Survivor_PulledUpByHeliHook(MemberGender gender) { return PathSurvivors("PulledUpByHeliHook", gender); }
        public static string Survivor_DialogueAppear(MemberGender gender) { return PathSurvivors("DialogueAppear", gender); }

        /// <summary>
        /// Crowd cheering and thanks always use the shared folder, whatever the survivor's gender.
        /// </summary>
        public static string Survivor_CrowdCheering { get { return PathSurvivors("CrowdCheering", MemberGender.Male); } }
        public static string Survivor_Thanking { get { return PathSurvivors("Thanking", MemberGender.Male); } }
    }
    public class Music
    {
        /// <summary>
        /// Single tracks use the Music root, while the rotating tracks and the main menu tracks use
        /// the MusicDB root.
        /// </summary>
        public const string K_MUSIC_ROOT = "event:/Music/";
        public const string K_MUSICDB_ROOT = "event:/MusicDB/";
        static string PathMusic(string key)
        {
            return K_MUSIC_ROOT + key;
        }

        static string PathMusicDB(string key)
        {
            return K_MUSICDB_ROOT + key;
        }
        public static string StingerEnd1 { get { return PathMusic("StingerEnd1"); } }
        public static string EffectLowMystery { get { return PathMusic("EffectLowMystery"); } }

        public static string StingerCollectDailyLogin { get { return PathMusic("StingerCollectDailyLogin"); } }
        /// <summary>
        /// The event key ends in a 0 that the property name does not.
        /// </summary>
        public static string FinishLevel { get { return PathMusic("FinishLevel0"); } }




        /// <summary>
        /// The playlist arrays are public and not readonly, so they can be replaced at runtime;
        /// each rotation getter checks its index against the current array length.
        /// </summary>
        public static string[] LevelMusics = new string[] {
        PathMusicDB("Gameplay_A"),
        PathMusicDB("Gameplay_B"),
        PathMusicDB("Gameplay_C")
        };
        static int _levelMusicIndex = 0;
        /// <summary>
        /// Returns the first track without moving the rotation index.
        /// </summary>
        public static string FirstGamePlayMusic { get { return LevelMusics[0]; } }


        /// <summary>
        /// Use this to play different music in sequence until the end.
        /// </summary>
        public static string LevelMusic
        {
            // The wrap check runs before the read, so reads go A, B, C, A: after the third read
            // the index is 3, which the fourth read resets to 0.
            get
            {
                if (_levelMusicIndex >= LevelMusics.Length)
                {
                    _levelMusicIndex = 0;
                }
                string result = LevelMusics[_levelMusicIndex];
                _levelMusicIndex++;
                return result;
            }
        }

        public static string[] EndlessLevelMusics = new string[] 
        {
            PathMusicDB("Gameplay_EndlessMode_A"),
            PathMusicDB("Gameplay_EndlessMode_B"),
            PathMusicDB("Gameplay_EndlessMode_C"),
        };
        static int _endlessLevelMusicIndex = 0;
        /// <summary>
        /// With isEvent set and a current event of type SprintFestival, returns the CNY track and
        /// leaves the rotation index untouched; every other case reads and advances the endless
        /// rotation the same way LevelMusic does.
        /// </summary>
        public static string EndlessLevelMusic(bool isEvent)
        {
            if(isEvent)
            {
                EventConfigItem eventItem = Global.EventConfig.GetCurrentEven();
                switch (eventItem.m_type)
                {
                    case EventConfig.EventType.None:
                        break;
                    case EventConfig.EventType.SprintFestival:
                        return PathMusicDB("Gameplay_EndlessMode_CNY");
                    case EventConfig.EventType.SpringEvent:
                        break;
                    default:
                        break;
                }
            }
            if (_endlessLevelMusicIndex >= EndlessLevelMusics.Length)
            {
                _endlessLevelMusicIndex = 0;
            }
            string result = EndlessLevelMusics[_endlessLevelMusicIndex];
            _endlessLevelMusicIndex++;
            return result;
        }

        public static string MainMenu { get { return PathMusicDB("Gameplay_Menu"); } }


        public static string[] MainMenuSimples = new string[]
        {
            PathMusicDB("Gameplay_Menu_Simple_A"),
            PathMusicDB("Gameplay_Menu_Simple_B"),
        };
        static int _mainMenuSimplesIndex = 0;
        /// <summary>
        /// Alternates between the two simple menu tracks on each read, starting with A.
        /// </summary>
        public static string MainMenuSimple
        {
            get
            {
                if (_mainMenuSimplesIndex >= MainMenuSimples.Length)
                {
                    _mainMenuSimplesIndex = 0;
                }
                string result = MainMenuSimples[_mainMenuSimplesIndex];
                _mainMenuSimplesIndex++;
                return result;
            }
        }
    }
}

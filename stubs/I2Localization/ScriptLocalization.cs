// Stand-in for I2 Localization (I2.Loc), the localization package: ScriptLocalization, the class I2 generates with
// a property per term that scripts read, and Get(term). A missing term gives null.
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term, bool FixForRTL = false, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            return LocalizationManager.GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
        }

        public static string Hud_MinusSymbolForLossOfCredits { get { return Get("Hud_MinusSymbolForLossOfCredits"); } }
        public static string Hud_PlusSymbolForGainingCredits { get { return Get("Hud_PlusSymbolForGainingCredits"); } }
        public static string Hud_TimesSymbolForMultiplierOnCredits { get { return Get("Hud_TimesSymbolForMultiplierOnCredits"); } }
        public static string MainMenu_Shop_PriceNotAvailable { get { return Get("MainMenu_Shop_PriceNotAvailable"); } }
        public static string WarningMessage_AdFail_FailedToShowAdvert { get { return Get("WarningMessage_AdFail_FailedToShowAdvert"); } }
        public static string WarningMessage_AdFail_NoAdsAvailable { get { return Get("WarningMessage_AdFail_NoAdsAvailable"); } }
        public static string WarningMessage_AdFail_NoInternet { get { return Get("WarningMessage_AdFail_NoInternet"); } }
        public static string WarningMessage_AdFail_UnknownReason { get { return Get("WarningMessage_AdFail_UnknownReason"); } }
    }
}

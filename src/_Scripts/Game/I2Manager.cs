/*
 * Wraps I2 Localization lookups; Get returns a term's translation, or "I2NoFound_" plus the term
 * when the lookup is null or empty.
 */
using System;
using I2.Loc;
using Object = UnityEngine.Object;

public class I2Manager {
    public static string MainMenu_CurrencyShop_Remove_Ads
    {
		get { return I2.Loc.ScriptLocalization.Get("MainMenu_CurrencyShop_Remove_Ads"); }
    }

    public static string Get(string str)
    {
	    var txt = I2.Loc.ScriptLocalization.Get(str);
	    if (string.IsNullOrEmpty(txt))
	    {
		    txt = string.Format("I2NoFound_{0}", str);
	    }

	    return txt;
    }
}

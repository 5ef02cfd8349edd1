/*
 * Most helpers build a payload dictionary and pass it to NamedEvent. NamedEvent turns each value
 * into a string and sends the event through the SDK, or logs it when there is none. IAP and
 * CoinBuy call the SDK's purchase methods directly. The SDK is looked up again on every call, so
 * events go out from whichever scene is loaded. No event is queued while no SwrveComponent exists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sends the game's Swrve events (P_AnalyticsManager): each helper builds the event name and payload and hands it
/// to the Swrve SDK of the scene's SwrveComponent; without one, the event is only logged.
/// </summary>
public static class SwrveAgent
{
	/// <summary>
	/// The currency name sent with every coin purchase in CoinBuy.
	/// </summary>
	private const string COIN_CURRENCY = "coin";

	public static void NamedEvent(string eventName, IDictionary<string, object> payload)
	{
		// A null payload stays null and is passed on as null, which is how events without data are
		// sent.
		Dictionary<string, string> swrvePayload = null;
		if (payload != null)
		{
			swrvePayload = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> pair in payload)
			{
				// Every value is flattened with ToString, and null becomes an empty string. For
				// example, index 2 becomes "2" and an Application.platform value becomes its enum
				// name.
				swrvePayload[pair.Key] = pair.Value == null ? string.Empty : pair.Value.ToString();
			}
		}

		// Found by a scene search each time, so a SwrveComponent added or removed later is noticed
		// on the next event.
		SwrveSDK sdk = GetSDK();
		if (sdk != null)
		{
			sdk.NamedEvent(eventName, swrvePayload);
		}
		else
		{
			// For example, with no SDK, LevelEnter("3") logs "[SwrveAgent] level_enter {level=3}".
			Debug.Log("[SwrveAgent] " + eventName + FormatPayload(swrvePayload));
		}
	}

	#region Purchases

	// A real-money purchase
	public static void IAP(int quantity, string productId, double productPrice, string currency)
	{
		SwrveSDK sdk = GetSDK();
		if (sdk != null)
		{
			// Sent straight to the SDK without going through NamedEvent's payload conversion.
			sdk.Iap(quantity, productId, productPrice, currency);
		}
		else
		{
			Debug.Log("[SwrveAgent] iap " + productId + " x" + quantity + " for " + productPrice + " " + currency);
		}
	}

	// An item bought with coins
	public static void CoinBuy(string itemId, int price, int quantity)
	{
		SwrveSDK sdk = GetSDK();
		if (sdk != null)
		{
			// The price is in coins, with COIN_CURRENCY as the currency.
			sdk.Purchase(itemId, COIN_CURRENCY, price, quantity);
		}
		else
		{
			Debug.Log("[SwrveAgent] purchase " + itemId + " x" + quantity + " for " + price + " " + COIN_CURRENCY);
		}
	}

	#endregion

	#region Game and tutorial

	public static void StartupInfo()
	{
		// The platform is an enum value here; NamedEvent turns it into its name.
		NamedEvent("game_start", new Dictionary<string, object> { { "version", Application.version }, { "platform", Application.platform } });
	}

	public static void TutorialFinished(string stepId)
	{
		// For example, a stepId of "2" is sent as id "Tutorial_2".
		NamedEvent("tutorial_success", new Dictionary<string, object> { { "id", "Tutorial_" + stepId } });
	}

	public static void FestivalRewardEvent(string eventId)
	{
		NamedEvent("festival_event_success", new Dictionary<string, object> { { "id", eventId } });
	}

	public static void ButtonClick(string key)
	{
		// The key itself is the event name, and no payload is sent.
		NamedEvent(key, null);
	}

	#endregion

	#region Levels and zones

	public static void FirstEnterLevel(string levelCode)
	{
		NamedEvent("first_enter_level", LevelPayload(levelCode));
	}

	public static void FirstCompleteLevel(string levelCode)
	{
		NamedEvent("first_complete_level", LevelPayload(levelCode));
	}

	public static void FirstCompleteLevelWithStars(string levelCode, int stars)
	{
		// The star count is part of the event name, so 3 stars gives "first_get_star_in_3".
		NamedEvent("first_get_star_in_" + stars, LevelPayload(levelCode));
	}

	public static void CompleteLevelWithPlayTime(string levelCode, string timeStage)
	{
		Dictionary<string, object> payload = LevelPayload(levelCode);
		// LevelPayload returns a new dictionary on each call, so adding keys here doesn't affect
		// other events.
		payload.Add("time", timeStage);
		NamedEvent("level_complete_withtime", payload);
	}

	public static void LevelProgress(string levelName)
	{
		NamedEvent("level_progress", LevelPayload(levelName));
	}

	public static void LevelEnter(string levelCode)
	{
		NamedEvent("level_enter", LevelPayload(levelCode));
	}

	public static void LevelCompelete(string levelCode)
	{
		NamedEvent("level_complete", LevelPayload(levelCode));
	}

	public static void FirstPassZone(string zoneId)
	{
		NamedEvent("first_pass_zone", new Dictionary<string, object> { { "zone", zoneId } });
	}

	#endregion

	#region Endless

	public static void EndlessEventWithLastSubLevel(string levelCode, string subLevel)
	{
		Dictionary<string, object> payload = LevelPayload(levelCode);
		payload.Add("sublevel", subLevel);
		NamedEvent("endless_event_last_sublevel", payload);
	}

	public static void EndlessEventPassedSubLevels(string levelCode, string subLevels)
	{
		Dictionary<string, object> payload = LevelPayload(levelCode);
		// Uses the same "sublevel" key as the last-sublevel event, but under a different event
		// name.
		payload.Add("sublevel", subLevels);
		NamedEvent("endless_cross_over_sublevel", payload);
	}

	public static void EndlessEventDeadWithAds(string levelCode)
	{
		NamedEvent("endless_event_dead_with_ads", LevelPayload(levelCode));
	}

	public static void EndlessEventDeadWithOutAds(string levelCode)
	{
		NamedEvent("endless_event_deadwithoutads", LevelPayload(levelCode));
	}

	public static void EndlessEventShowSOS(string levelCode)
	{
		NamedEvent("endless_event_show_sos", LevelPayload(levelCode));
	}

	public static void EndlessEventClickSOS(string levelCode)
	{
		NamedEvent("endless_event_click_sos", LevelPayload(levelCode));
	}

	#endregion

	#region Ads

	public static void VideoShow(string adType)
	{
		NamedEvent("video_show", AdPayload(adType));
	}

	public static void VideoClick(string adType)
	{
		NamedEvent("video_click", AdPayload(adType));
	}

	public static void VideoFinish(string adType)
	{
		NamedEvent("video_finish", AdPayload(adType));
	}

	public static void InterstitialShow(string adType)
	{
		NamedEvent("interstitial_show", AdPayload(adType));
	}

	public static void VideoADClick(AnalyticeVideoType type)
	{
		// The enum name is sent as the type; GadgetFree, for example, is sent as "GadgetFree".
		NamedEvent("video_ad_click", AdPayload(type.ToString()));
	}

	public static void VideoADIcon(AnalyticeVideoType type)
	{
		NamedEvent("video_ad_icon", AdPayload(type.ToString()));
	}

	#endregion

	#region Gadgets

	public static void UseGadget(string gadget)
	{
		NamedEvent("gadget_info_use", new Dictionary<string, object> { { "gadget", gadget } });
	}

	public static void GadgetInfo(GadgetType type)
	{
		NamedEvent("gadget_info", new Dictionary<string, object> { { "gadget", type.ToString() } });
	}

	#endregion

	#region Spring event

	public static void SpringEventClick()
	{
		NamedEvent("spring_event_click", null);
	}

	public static void SpringEventShow()
	{
		NamedEvent("spring_event_show", null);
	}

	public static void SpringEventEquipCharacter()
	{
		NamedEvent("spring_event_equip_character", null);
	}

	public static void SpringEventCollections(string num)
	{
		NamedEvent("spring_event_collections", new Dictionary<string, object> { { "num", num } });
	}

	public static void SpringEventGetReward(int index)
	{
		// The int index reaches Swrve as its string, for example "0".
		NamedEvent("spring_event_get_reward", new Dictionary<string, object> { { "index", index } });
	}

	#endregion

	#region Helpers

	// The Swrve SDK of the scene's SwrveComponent, null if the scene has none.
	private static SwrveSDK GetSDK()
	{
		// Returns the first active SwrveComponent found. If several exist, which one is used is
		// not fixed.
		SwrveComponent component = Object.FindObjectOfType<SwrveComponent>();
		return component != null ? component.SDK : null;
	}

	private static Dictionary<string, object> LevelPayload(string level)
	{
		return new Dictionary<string, object> { { "level", level } };
	}

	private static Dictionary<string, object> AdPayload(string adType)
	{
		return new Dictionary<string, object> { { "type", adType } };
	}

	private static string FormatPayload(Dictionary<string, string> payload)
	{
		// With no data, only the event name is logged, without braces.
		if (payload == null || payload.Count == 0)
		{
			return string.Empty;
		}

		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> pair in payload)
		{
			pairs.Add(pair.Key + "=" + pair.Value);
		}
		// For example, a payload with id and num gives " {id=a, num=2}", in the dictionary's
		// enumeration order.
		return " {" + string.Join(", ", pairs.ToArray()) + "}";
	}

	#endregion
}

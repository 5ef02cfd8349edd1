// Stand-in for the Yodo1 Unity SDK's analytics (Yodo1U3dAnalytics), the publisher's analytics service: it takes
// the events and logs each as one line; no network.
using UnityEngine;

public static class Yodo1U3dAnalytics
{
    public static void missionBegin(string missionId)
    {
        Debug.Log("[Yodo1] mission begin " + missionId);
    }

    public static void missionCompleted(string missionId)
    {
        Debug.Log("[Yodo1] mission completed " + missionId);
    }

    public static void missionFailed(string missionId, string cause)
    {
        Debug.Log("[Yodo1] mission failed " + missionId + " (" + cause + ")");
    }

    public static void setPlayerLevel(int level)
    {
        Debug.Log("[Yodo1] player level " + level);
    }

    public static void onGameReward(int virtualCurrencyAmount, string reason, int source)
    {
        Debug.Log("[Yodo1] game reward " + virtualCurrencyAmount + " for " + reason + " (source " + source + ")");
    }

    // The SDK spells it so.
    public static void onPurchanseGamecoin(string item, int number, int price)
    {
        Debug.Log("[Yodo1] purchase with game coins " + item + " x" + number + " for " + price);
    }
}

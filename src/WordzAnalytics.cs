/*
 * Static helpers that send named custom events and purchase transactions to Unity Analytics, each
 * custom event with an empty parameter dictionary.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class WordzAnalytics
{
    public WordzAnalytics()
    {
    }

    public static string LinkSetting = "LinkSetting";
    public static string LinkFacebook = "LinkFacebook";
    public static string LinkContactUs = "LinkContactUs";
    public static string LinkShop = "LinkShop";
    public static string PlayGame = "PlayGame";
    public static string RateAppShow = "RateAppShow";
    public static string RateApp = "RateApp";
    public static string LinkShare = "LinkShare";
    public static string AdWatched = "AdWatched";
    public static string AdFailed = "AdFailed";
    public static string DoubleCoinBooster = "DoubleCoinBooster";

    public static void ItemUpgrade (string key, int level)
    {
        // The level is part of the event name, so key "bomb" at level 3 sends "bomb_3" as its own
        // event.
        string eventName = key + "_" + level;
        Analytics.CustomEvent (eventName, new Dictionary<string, object>());
    }

    public static void ItemUnlock(string key) {
        // Unlocks use a fixed suffix, so key "magnet" becomes "magnet_unlock".
        string eventName = key + "_unlock";
        Analytics.CustomEvent (eventName, new Dictionary<string, object>());
    }

    public static void SendEvent(string eventName)
    {
        Analytics.CustomEvent(eventName, new Dictionary<string, object>());
    }

    public static void SendPurchase(string id, decimal price, string receipt, string signature)
    {
        // The currency code is fixed to USD for every purchase.
        Analytics.Transaction(id, price, "USD", receipt, signature);
    }
}

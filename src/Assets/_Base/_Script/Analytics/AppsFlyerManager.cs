/*
 * Reports purchase and ad-watch events to the AppsFlyer SDK, which Start sets up with a key, an
 * app id and a callback object name. Each Track method builds a new string dictionary of event
 * values and sends it with trackRichEvent.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyerManager : PersistentSingleton<AppsFlyerManager>
{
    private void Start()
    {
        AppsFlyer.setAppsFlyerKey ("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID ("YOUR_APPSFLYER_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
    }

    public void TrackInAppPurchase(DefCashStoreItem cashStoreItemDef, string revenue, string currencyCode)
    {
        string contentType = string.Empty;
        // The flags are checked in order, so an item marked both as a diamond pack and as a time
        // warp reports diamond_pack. An item with none of the flags set reports pack_or_bundle.
        if (cashStoreItemDef.isDiamondPack)
        {
            contentType = "diamond_pack";
        }
        else if (cashStoreItemDef.isPlayerStatMod)
        {
            contentType = "player_stat_mod";
        }
        else if (cashStoreItemDef.isTimeWarp)
        {
            contentType = "time_warp";
        }
        else
        {
            contentType = "pack_or_bundle";
        }
        
        Dictionary<string, string> purchaseEventValue = new Dictionary<string, string> ();
        purchaseEventValue.Add ("af_content_id", cashStoreItemDef.itemId);
        purchaseEventValue.Add ("af_content_type", contentType);
        purchaseEventValue.Add ("af_revenue", revenue);
        purchaseEventValue.Add ("af_currency", currencyCode);
        // Each call reports exactly one unit.
        purchaseEventValue.Add ("af_quantity", "1");

        AppsFlyer.trackRichEvent ("af_purchase", purchaseEventValue);
    }

    public void TrackAdWatched(string adProviderName)
    {
        Dictionary<string, string> adWatchedEventValue = new Dictionary<string, string> ();
        adWatchedEventValue.Add ("ad_provider", adProviderName);

        AppsFlyer.trackRichEvent("ad_watched", adWatchedEventValue);
    }
}

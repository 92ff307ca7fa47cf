using UnityEngine;

public static class Constants
{
	#region Public Constants

	public static bool		USE_LINEAR_DAMAGE_CALCULATIONS				= false;		// set to true to swap back to the old linear damage calculations

	// Version
	public static string 	GAME_VERSION 								= "1.6.5";

	// Game Info
	public static string	GAME_NAME									= "Tap Tap Dig";
	public static bool		ALLOW_ANALYTICS								= true;			// turn this on to send analytics events to Google and Facebook.
	public static bool		LOG_ANALYTICS								= true;			// turn this on to log analytics signals to the console.
	public static bool		ALLOW_KEY_BINDING_CHANGES					= true;
	public static string 	GAMECENTER_GAME_NAME						= "com.telvitecgames.taptapdig.";

	public static int		TEXTURE_QUALITY								= 2;			// this is the texture size to load, "0" for "SD images", "1" for "HD images" and "2" for "UHD images")
	public static bool		SHOW_SPLASH_SCREEN							= true;			// turn on/off the full launch screen
	public static bool		SHOW_PUBLISHER_LOGO							= true;			// turn on/off the publisher logo in the full launch screen
	public static bool		VERBOSE_LOGGING								= true;			// turn on/off logging

	public const int		BUILD_TIME_HOURS_REDUCED_BY_AD_WATCH		= 4;			// the number of building hours reduced by an ad

	// Ad Offer Time Constants - These have been adjusted to account for the power ups being purchased with pixels instead of real money
	public static float		MIN_SECONDS_BETWEEN_DOUBLE_AWAY_COIN_AD_OFFERS = 3600.0f;	// 1 hour
	public static float		MIN_SECONDS_BETWEEN_BUILD_TIME_HOURS_REDUCED_AD_OFFERS = 240.0f * 60.0f;	// 4 hours
	public static float		SECONDS_BEFORE_FIRST_SPECIAL_AD_OFFER = 300.0f;				// 5 minutes
	public static float		MIN_SECONDS_BETWEEN_SPECIAL_AD_OFFERS = 600.0f;				// 10 minutes
	public static float		SECONDS_LIMITED_TIME_STARTER_PACK_OFFERED = 120 * 60 * 60;	// 5 days

	public static float		SECONDS_BETWEEN_EARTHWORM_DIAMONDS_RESET = 240.0f * 60.0f;	// earthworms drop diamonds when the timer makes it through one "cycle" of the earthworm start off screen AND they completed the dirt layer -- this time is how long before next cycle can occur and diamonds can drop again
	public static int		NUM_EARTHWORMS_DROP_DIAMONDS_PER_RESET = 10;				// this is really high to offset the fact that the earthworms can only drop diamonds on one dirt layer per cycle

	public static float		MIN_SECONDS_BETWEEN_ARTIFACT_REROLL_AD_OFFERS = 240.0f * 60.0f;		// 4 hours
	public static float		MIN_SECONDS_BETWEEN_BOSS_RUBY_DROP_INCREASE_AD_OFFERS = 360.0f * 60.0f;	// 6 hours

	// Pity Constants
	public static int		MAX_COIN_ITEM_DROPS_FOR_DIAMOND_BOOST_AND_AWAY_COINS = 30;	// the maximum number of drops on a lucky dirt layer before the boost diamonds and away coins become a guaranteed drop beyond base rates
	public static int		MAX_DIAMOND_ITEM_DROPS_FOR_PACKS = 30;						// the maximum number of drops on a lucky dirt layer before the packs become a guaranteed drop beyond base rates

	// Tutorial Stage Constants
	public const double		PENDING_FOSSILS_NEEDED_FOR_BIG_BANG_LIST_ITEM_TUTORIAL = 24.9;
	public const double		DIGGER_LEVELS_NEEDED_FOR_DIGGER_DETAILS_TUTORIAL = 4.9;
	public const double		HERO_LEVEL_NEEDED_FOR_UNLOCK_SKILLS_TUTORIAL = 3.9;
	public const int		DIAMONDS_NEEDED_FOR_BUILDINGS_TUTORIAL = 5;
	public const double		DIGGER_OR_HERO_LEVELS_NEEDED_FOR_BUY_MULTIPLE_LEVELS_BUTTON_TUTORIAL = 19.9;
	public const double		NUM_PRESTIGES_NEEDED_FOR_UNLOCK_BOSSES = 0.9;

	public static float		IPHONE_X_UI_OFFSET_Y						= 30.0f;
	
	public static float		SPINE_SCALE									= 0.25f;			// converts spine animations to my coordinate system (size ~= 400x400 for the digger animation)
	
	#endregion

	#region Static Value Variables

	public static bool					IS_WEB_BUILD							= false;	// this is hardcoded off here, that way it doesn't have to be turned off every time we build for a platform. Instead, the "WEB GL" build configurations will toggle this on.
	public static bool					ALLOW_KEYBOARD							= false;

	#endregion

	#region Static Value Reference URLs

	private static string	URL_COMPANY_SITE								= "http://www.telvitecgames.example";
	private static string	URL_TWITTER										= "http://twitter.com/thetelvitecs";
	private static string	URL_FACEBOOK									= "http://www.facebook.com/telvitecgames";

	private static string	URL_MORE_GAMES_APP_STORE						= "http://appstore.com/examplestudio";
	private static string	URL_MORE_GAMES_APP_STORE_IOS_8_AND_EARLIER		= "http://appstore.com/examplestudio";
	private static string	URL_MORE_GAMES_GOOGLE_PLAY						= "market://search?q=pub:TelviTec Games";

	private static string	URL_RATE_GAME_APP_STORE							= "itms-apps://itunes.apple.com/app/idAPP_STORE_APP_ID";
	private static string	URL_RATE_GAME_APP_STORE_USER_PROMPTED_IOS103_AND_NEWER = "itms-apps://itunes.apple.com/app/idAPP_STORE_APP_ID?action=write-review";
	private static string	URL_RATE_GAME_APP_STORE_IOS_8_AND_EARLIER		= "https://itunes.apple.com/app/idAPP_STORE_APP_ID";
	private static string	URL_RATE_GAME_GOOGLE_PLAY						= "market://details?id=org.cytetec.taptapdig";

	private static string	URL_GAME_PAGE_APP_STORE							= "itms-apps://itunes.apple.com/app/idAPP_STORE_APP_ID";
	private static string	URL_GAME_PAGE_APP_STORE_USER_PROMPTED_IOS103_AND_NEWER = "itms-apps://itunes.apple.com/app/idAPP_STORE_APP_ID";
	private static string	URL_GAME_PAGE_APP_STORE_IOS_8_AND_EARLIER		= "https://itunes.apple.com/app/idAPP_STORE_APP_ID";
	private static string	URL_GAME_PAGE_GOOGLE_PLAY						= "market://details?id=org.cytetec.taptapdig";

	private static string	URL_TRANSFER_TO_BRITELIX_GAMES_INSTRUCTIONS	= "http://www.telvitecgames.example/taptapdig-transfer";
	
	// This is used for games in the App Store and Google Play
	public static string	URL_PRIVACY_POLICY								= "https://www.cytetec.example/privacy-policy";
	public static string	URL_EULA										= "https://www.cytetec.example/eula";

	#endregion

	#region Public Methods

	// Open a browser to the "more games" page for the applicable platform
	public static void OpenUrlMoreGames()
	{
		#if UNITY_IOS
		if ( UnityEngine.iOS.Device.systemVersion.CompareTo( "10.2" ) > 0 )
		{
			Application.OpenURL( URL_MORE_GAMES_APP_STORE );
		} else if ( UnityEngine.iOS.Device.systemVersion.CompareTo( "8.0" ) > 0 )
		{
			Application.OpenURL( URL_MORE_GAMES_APP_STORE_IOS_8_AND_EARLIER );
		}
		#elif UNITY_ANDROID
		Application.OpenURL( URL_MORE_GAMES_GOOGLE_PLAY );
		#endif
	}

	// Open a browser to the game item page for the applicable platform
	public static void OpenUrlGamePage()
	{
		#if UNITY_IOS
		if ( UnityEngine.iOS.Device.systemVersion.CompareTo( "10.2" ) > 0 )
		{
            Application.OpenURL(URL_GAME_PAGE_APP_STORE_USER_PROMPTED_IOS103_AND_NEWER);
        } else if ( UnityEngine.iOS.Device.systemVersion.CompareTo( "8.0" ) > 0 )
		{
			Application.OpenURL( URL_GAME_PAGE_APP_STORE_IOS_8_AND_EARLIER );
		}	
		#elif UNITY_ANDROID
		Application.OpenURL( URL_GAME_PAGE_GOOGLE_PLAY );
		#endif
	}

	// Open a browser to the game rating page for the applicable platform
	public static void OpenUrlRateGame()
	{
		#if UNITY_IOS
		if ( UnityEngine.iOS.Device.systemVersion.CompareTo( "10.2" ) > 0 )
		{
			Application.OpenURL( URL_RATE_GAME_APP_STORE_USER_PROMPTED_IOS103_AND_NEWER );
		} else if ( UnityEngine.iOS.Device.systemVersion.CompareTo( "8.0" ) > 0 )
		{
			Application.OpenURL( URL_RATE_GAME_APP_STORE_IOS_8_AND_EARLIER );
		}
		#elif UNITY_ANDROID
		Application.OpenURL( URL_RATE_GAME_GOOGLE_PLAY );
		#endif
	}	

	// Open a browser to our home page
	public static void OpenUrlCompanySite()
	{
		Application.OpenURL( URL_COMPANY_SITE );
	}

	// Open a browser to our Facebook page
	public static void OpenUrlFacebook()
	{
		Application.OpenURL( URL_FACEBOOK );
	}

	// Open a browser to our Twitter page
	public static void OpenUrlTwitter()
	{
		Application.OpenURL( URL_TWITTER );
	}

	// Open a browser to our help page on transfers across development companies
	public static void OpenUrlTransferToCyteTecInstructions()
	{
		Application.OpenURL( URL_TRANSFER_TO_BRITELIX_GAMES_INSTRUCTIONS );
	}
	
	#endregion
}

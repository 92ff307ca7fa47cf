/*
 * Holds the account's settings and one-time purchase flags as a serializable record. Init must be
 * called after construction to give the fields their starting values: both volumes start at 0.5,
 * analytics and high performance are on, the language is English, and every purchase and
 * grandfather flag is false.
 */
using System;

[Serializable]
public class DataAccount
{
	public int 				saveFileVersion;
	public bool				musicOn;
	public bool				soundOn;
	public float			musicVolume;
	public float			soundVolume;
	public bool				allowAnalytics;
	public bool				highPerformance;				// was formerly the "experience level"
	public bool				starterPackPurchased;
	public bool				turboTapperPackPurchased;
	public bool				prospectorPackPurchased;
	public bool				jurassicPackPurchased;
	public bool				powerUpBundlePurchased;
	public bool				packBundlePurchased;
	/// <summary>
	/// Holds the int value of a LocLanguageType member, which Init fills by casting
	/// LocLanguageType.English.
	/// </summary>
	public int				currentLanguage;				// a language constant
	public bool				turboTapperGrandfathered;
	public bool				rubyPackPurchased;
	public bool				noAdsPackPurchased;
    public bool             lunarPackPurchased;

    public void Init( int saveFileVersion, bool musicOn, bool soundOn )
	{
		this.saveFileVersion = saveFileVersion;
		this.musicOn = musicOn;
		this.soundOn = soundOn;
		musicVolume = 0.5f;
		soundVolume = 0.5f;
		allowAnalytics = true;
		highPerformance = true;
		starterPackPurchased = false;
		turboTapperPackPurchased = false;
		prospectorPackPurchased = false;
		jurassicPackPurchased = false;
		powerUpBundlePurchased = false;
		packBundlePurchased = false;
		currentLanguage = ( int )LocLanguageType.English;
		turboTapperGrandfathered = false;
		rubyPackPurchased = false;
		noAdsPackPurchased = false;
		lunarPackPurchased = false;
	}
}

/*
 * Language button in settings that uses gold sprites when its language is the player's current
 * one, and skill-button sprites otherwise.
 */
using UnityEngine;

public class SettingsLanguageButton : MonoBehaviour
{
	public tk2dBaseSprite upSprite;
	public tk2dBaseSprite downSprite;
	public LocLanguageType locLanguageType;

	// Use this for initialization
	void Start ()
	{
		// This is checked only once, in Start, so a later language change is not reflected until
		// the button starts again.
		if(locLanguageType == Singleton<PlayerDataManager>.Instance.currentLanguage)
		{
			 upSprite.SetSprite("main_button_gold_enabled");
			 downSprite.SetSprite("main_button_gold_down");
		}
		else
		{
			 upSprite.SetSprite("skill_button_enabled");
			 downSprite.SetSprite("skill_button_down");
		}
	}
}

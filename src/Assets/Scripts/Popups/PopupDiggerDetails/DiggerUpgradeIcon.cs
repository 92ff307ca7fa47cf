/*
 * Icon for one digger upgrade. Initialize stores the definition, keeps its data object and sets
 * the sprite; it must run before RefreshUi. RefreshUi shows one of three states from that data:
 * purchased, unlocked but not bought, or locked with its unlock level.
 */
using UnityEngine;

public class DiggerUpgradeIcon : MonoBehaviour 
{
	public tk2dBaseSprite iconSprite;
	public tk2dBaseSprite darkOverlaySprite;
	public TMPro.TextMeshPro lockedLevelLabel;

	DefDiggerUpgrade mDiggerUpgradeDef;
	DataDiggerUpgrade mDiggerUpgradeData;

	public void Initialize(DefDiggerUpgrade diggerUpgradeDef)
	{
		mDiggerUpgradeDef = diggerUpgradeDef;
		// The data object is kept, not copied into fields, so each RefreshUi reads its current
		// flags.
		mDiggerUpgradeData = mDiggerUpgradeDef.diggerUpgradeData;

		iconSprite.SetSprite(diggerUpgradeDef.iconName);
	}

	public void RefreshUi()
	{
		// Purchased is checked before unlocked, so a purchased upgrade never shows the overlay.
		if(mDiggerUpgradeData.isPurchased)
		{
			darkOverlaySprite.gameObject.SetActive(false);
			lockedLevelLabel.gameObject.SetActive(false);
		}
		else if(mDiggerUpgradeData.isUnlocked)
		{
			darkOverlaySprite.gameObject.SetActive(true);
			lockedLevelLabel.gameObject.SetActive(false);
		}
		else
		{
			darkOverlaySprite.gameObject.SetActive(true);
			lockedLevelLabel.gameObject.SetActive(true);
			lockedLevelLabel.text = L.Get("DiggerUpgradeLockedLevel").Replace("[level]", mDiggerUpgradeDef.unlockLevel.ToString());
		}
	}
}

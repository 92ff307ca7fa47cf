/*
 * Popup charting progress through the current planet: a tunnel overlay clipped by the fraction of
 * diggable layers reached, a moving depth indicator, an optional personal-best marker, and a
 * button to travel between planets 0 and 1. SetData loads planet sprites by the zero-padded def id
 * and measures the overlay to get the indicator's travel range, then sets the labels and travel
 * icon. Update polls the current layer once per second and calls RefreshUi only when the layer has
 * changed. The travel button is enabled only after planet 1 is unlocked, and clicking it dismisses
 * the popup before switching planet.
 */
using UnityEngine;

public class PopupPlanetProgress : PopupBase
{
	/// <summary>
	/// Extra height added to the personal-best label above its interpolated position.
	/// </summary>
	private const float PLAYER_BEST_LABEL_OFFSET_Y = 7f;
	
	public tk2dUIItem closeButton;
	public tk2dSprite planetSprite;
	public tk2dClippedSprite tunnelOverlaySprite;
	public GameObject progressIndicator;
	public TMPro.TextMeshPro headingLabel;
	public TMPro.TextMeshPro progressIndicatorLabel;
	public TMPro.TextMeshPro playerBestLabel;
	public tk2dUIItem buttonTravelToPlanetUiItem;
	public UpDownDisabledButton buttonTravelToPlanetUpDownDisabledButton;
	public TMPro.TextMeshPro travelToPlanetButtonLabel;
	public tk2dSprite planetIconSprite;
	
	private DefPlanet mPlanetDef;
	
	private float mTunnelOverlaySpriteHeight;
	/// <summary>
	/// The indicator runs from the overlay height at the top down to 5 local units; a 200-unit
	/// overlay gives 200 - 200 + 5 = 5 as the minimum.
	/// </summary>
	private float mProgressIndicatorMaxY;
	private float mProgressIndicatorMinY;
	private float mPlayerBestIndicatorMaxY;
	private float mPlayerBestIndicatorMinY;
	
	/// <summary>
	/// Seconds accumulated since the last layer check in Update.
	/// </summary>
	private float mCurTimeS;
	
	/// <summary>
	/// Layer id at the last refresh; Update compares against it to skip redundant redraws.
	/// </summary>
	private int mPrevLayerId;
	
	private bool mShowPlayerBest;
	
	private ClickGame mClickGame;
	
	#region Monobehaviour
	public PopupPlanetProgress()
	{

	}

	private void OnEnable()
	{
		closeButton.OnClick += HandleCloseClicked;
        buttonTravelToPlanetUiItem.OnClick += HandleTravelToPlanetButtonClicked;
	}

	private void OnDisable()
	{
		closeButton.OnClick -= HandleCloseClicked;
		buttonTravelToPlanetUiItem.OnClick -= HandleTravelToPlanetButtonClicked;
	}
	#endregion
	
	#region Event handlers
	private void HandleCloseClicked()
	{
		Singleton<PopupManager>.Instance.DismissPopup();
	}
	
    private void HandleTravelToPlanetButtonClicked()
    {
        Singleton<PopupManager>.Instance.DismissPopup();

        // Only def ids 0 and 1 switch planet; any other active planet just dismisses the popup.
        if(Singleton<PlayerDataManager>.Instance.activePlanetDef.defId == 0)
        {
            Singleton<ClickGame>.Instance.ChangePlanet(1);
        }
        else if(Singleton<PlayerDataManager>.Instance.activePlanetDef.defId == 1)
        {
            Singleton<ClickGame>.Instance.ChangePlanet(0);
        }
    }
	#endregion
	
	public override void SetData(IGuiData thePopupData)
	{
		// Cached before base.SetData; RefreshUi, UpdateDepthLabel and Update all read it.
		mClickGame = Singleton<ClickGame>.Instance;

		base.SetData(thePopupData);
		
		PopupDataPlanetProgress data = thePopupData as PopupDataPlanetProgress;
		
		mPlanetDef = data.planetDef;
		mPrevLayerId = mClickGame.curLayerId;
		
		tk2dSpriteCollectionData planetSpriteCollection = Singleton<SpriteCollectionManager>.Instance.GetSpriteCollection(SpriteCollectionType.Planet);
		
		// Sprite names use the def id padded to two digits, so id 1 looks up
		// "planet01_full_with_tunnel".
		planetSprite.SetSprite(planetSpriteCollection, planetSpriteCollection.GetSpriteIdByName( string.Format("planet{0}_full_with_tunnel", mPlanetDef.defId.ToString("00")) ));
		tunnelOverlaySprite.SetSprite(planetSpriteCollection, planetSpriteCollection.GetSpriteIdByName( string.Format("planet{0}_tunnel_overlay", mPlanetDef.defId.ToString("00")) ));
		mTunnelOverlaySpriteHeight = tunnelOverlaySprite.GetSpriteHeightUntrimmed();
		
		progressIndicator.transform.SetLocalPositionY(mTunnelOverlaySpriteHeight);
		mProgressIndicatorMaxY = progressIndicator.transform.GetLocalPositionY();
		mProgressIndicatorMinY = mProgressIndicatorMaxY - mTunnelOverlaySpriteHeight + 5f;
		
		mPlayerBestIndicatorMaxY = mProgressIndicatorMaxY;
        mPlayerBestIndicatorMinY = mPlayerBestIndicatorMaxY - mTunnelOverlaySpriteHeight + 5f;
		
		tunnelOverlaySprite.transform.SetPositionY(planetSprite.transform.GetPositionY() + mTunnelOverlaySpriteHeight * 0.5f);
		
		headingLabel.text = L.Get("PlanetProgressHeading").Replace("[planet]", mPlanetDef.planetName);
		
		mShowPlayerBest = mPlanetDef.planetData.showYourBest;
		if(mShowPlayerBest)
		{
			playerBestLabel.gameObject.SetActive(true);
			playerBestLabel.text = L.Get("PlanetProgressPlayerBest");
		}
		else
		{
			playerBestLabel.gameObject.SetActive(false);
		}
		
		// The icon shows the other planet, the one the button travels to.
		if(Singleton<PlayerDataManager>.Instance.activePlanetDef.defId == 0)
		{
			// Change travel icon to planet 1.
			planetIconSprite.SetSprite("hud_button_planet1_progress");
		}
		else if(Singleton<PlayerDataManager>.Instance.activePlanetDef.defId == 1)
		{
			// Change travel icon to planet 0.
			planetIconSprite.SetSprite("hud_button_planet0_progress");
		}

		// While planet 1 is locked, the label names the region from the current planet def that
		// unlocks it.
		if(Singleton<DefDataManager>.Instance.GetPlanetDef(1).planetData.isUnlocked)
		{
			if(Singleton<PlayerDataManager>.Instance.activePlanetDef.defId == 0)
			{
				travelToPlanetButtonLabel.text = L.Get("ButtonTravelToPlanetUnlocked").Replace("[planet]", Singleton<DefDataManager>.Instance.GetPlanetDef(1).planetName);
			}
			else
			{
				travelToPlanetButtonLabel.text = L.Get("ButtonTravelToPlanetUnlocked").Replace("[planet]", Singleton<DefDataManager>.Instance.GetPlanetDef(0).planetName);
			}
		}
		else
		{
            travelToPlanetButtonLabel.text = L.Get("ButtonTravelToPlanetLocked").Replace("[region]", mPlanetDef.regionToUnlockNextPlanet.ToString());
		}
		
		RefreshUi();
	}
	
	private void RefreshUi()
	{
		// The fill fraction is layers reached over diggable layers. Layer 30 of 120 gives 0.25,
		// which sets the clip top to 0.75 and moves the indicator a quarter of the way from its
		// top position to its bottom one.
		float progressBarFilledAmount = (float)mClickGame.curLayerId / (float)mClickGame.planetTimeline.numDiggableLayers;
		
		tunnelOverlaySprite.clipTopRight = new Vector2(1f, 1f - progressBarFilledAmount);
		
		progressIndicator.transform.SetLocalPositionY(Mathf.Lerp(mProgressIndicatorMaxY, mProgressIndicatorMinY, progressBarFilledAmount));
		
		UpdateDepthLabel();
		
		// The best marker never sits above the current indicator. With a saved best of 60 %
		// against a current fraction of 0.25, it is placed at 0.6 of the range; otherwise it
		// follows the current fraction. Either way it gets the 7-unit lift.
		if(mShowPlayerBest)
		{
            float playerBestFurthestPercent = mPlanetDef.planetData.furthestPercentComplete / 100f;
            if(playerBestFurthestPercent > progressBarFilledAmount)
            {
                playerBestLabel.transform.SetLocalPositionY(Mathf.Lerp(mPlayerBestIndicatorMaxY, mPlayerBestIndicatorMinY, playerBestFurthestPercent) + PLAYER_BEST_LABEL_OFFSET_Y);
            }
            else
            {
                playerBestLabel.transform.SetLocalPositionY(Mathf.Lerp(mPlayerBestIndicatorMaxY, mPlayerBestIndicatorMinY, progressBarFilledAmount) + PLAYER_BEST_LABEL_OFFSET_Y);
            }
    	}
		
		if(Singleton<DefDataManager>.Instance.GetPlanetDef(1).planetData.isUnlocked)
		{
			buttonTravelToPlanetUpDownDisabledButton.disabled = false;
		}
		else
		{
			buttonTravelToPlanetUpDownDisabledButton.disabled = true;
		}
	}
	
	private void UpdateDepthLabel()
	{
		int curLayerId = mClickGame.curLayerId;
        // Depth in meters is the layer id times meters per block row, rounded to the nearest
        // integer, e.g. 30 × 2.5 = 75.
        int curMeter = Mathf.RoundToInt(curLayerId * Singleton<ClickGame>.Instance.planetTimeline.metersPerBlockRow);
		progressIndicatorLabel.text = L.Get("PlanetProgressDescription").Replace("[depth]", Helpers.GetFormattedDepth(curMeter));
	}
	
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && !Singleton<ModalDialogManager>.Instance.dialogIsShowing && !Singleton<CalloutManager>.Instance.calloutIsShowing)
		{
			HandleCloseClicked();
		}
		
		// Subtracting one second instead of resetting to zero keeps the leftover time, so checks
		// stay on a one-second cadence when frames overshoot.
		mCurTimeS += Time.deltaTime;
		if(mCurTimeS >= 1f)
		{
			mCurTimeS--;

			// RefreshUi also sets the travel button's enabled state, so after SetData that state
			// only updates when the layer changes.
			if(mPrevLayerId != mClickGame.curLayerId)
			{
				RefreshUi();
				mPrevLayerId = mClickGame.curLayerId;
			}
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}

/*
 * Shows a list row with one button that opens the offerwall. The click asks the manager to show it
 * and passes a callback; if the callback reports the offerwall was not shown, a not-available
 * dialog appears. Size is the background sprite's dimensions times the local scale.
 */
using UnityEngine;
using TMPro;

public class TapjoyOfferwallListItem : BaseListItem
{
	public tk2dSlicedSprite bgSprite;

	public tk2dUIItem actionButtonUiItem;
	
	
	private void OnEnable()
	{
		actionButtonUiItem.OnClick += HandleActionButtonClicked;
	}
	
	
	private void OnDisable()
	{
		actionButtonUiItem.OnClick -= HandleActionButtonClicked;
	}

	
	public void Initialize()
	{
		RefreshUi();
	}


	private void HandleActionButtonClicked()
	{
		TapjoyManager.Instance.ShowOfferwall( OfferwallShownCB );
	}
	
	
	private void OfferwallShownCB( bool shown )
	{
		if ( !shown )
		{
			Helpers.ShowTapjoyNotAvailableDialog();
		}
	}
	
	
	public override float GetWidth()
	{
		return ( bgSprite.dimensions.x * this.transform.localScale.x );
	}

	
	public override float GetHeight()
	{
		return ( bgSprite.dimensions.y * this.transform.localScale.y );
	}
	
	
	public override void RefreshUi()
	{
		
	}
}

/*
 * Fills the label with the localized licenses text, then stretches the layout upward from its
 * bottom-left corner to the text's height plus 40 units of padding. The scrolling list reads that
 * size back. Until Initialize runs, GetWidth and GetHeight return zero.
 */
using UnityEngine;
using TMPro;

// The third-party licenses shown in the settings popup: one item as tall as its text
public class SettingsLicensesListItem : BaseListItem
{
	public tk2dUILayout uiLayout;
	
	public TextMeshPro licensesLabel;

	private float mWidth;
	
	private float mHeight;
	
	
	public void Initialize()
	{
		licensesLabel.text = L.Get( "SettingsLicensesText" );
		
		Vector3 bottomLeft = uiLayout.GetMinBounds();
		
		Vector3 topRight = uiLayout.GetMaxBounds();
		
		mWidth = topRight.x - bottomLeft.x;
		
		mHeight = licensesLabel.preferredHeight + 40;
		
		uiLayout.SetBounds( bottomLeft, new Vector3( topRight.x, bottomLeft.y + mHeight, topRight.z ) );
	}
	
	
	public override float GetWidth()
	{
		return mWidth;
	}

	
	public override float GetHeight()
	{
		return mHeight;
	}
	
	
	public override void RefreshUi()
	{
	}
}

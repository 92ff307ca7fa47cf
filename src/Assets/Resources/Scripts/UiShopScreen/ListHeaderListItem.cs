/*
 * Shows a list header row whose label is set once by Initialize; its width and height are the
 * background sprite's dimensions times the local scale.
 */
using UnityEngine;
using TMPro;

public class ListHeaderListItem : BaseListItem
{
	public tk2dSlicedSprite bgSprite;
	
	public TextMeshPro nameLabel;
	
	
	public void Initialize( string name )
	{
		nameLabel.text = name;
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

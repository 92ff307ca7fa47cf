/*
 * Shows a tutorial row whose icon sprite, title and description are set once by Initialize;
 * RefreshUi changes nothing. Its size is the background sprite's dimensions times the local scale.
 */
using UnityEngine;
using TMPro;

public class ListTutorialListItem : BaseListItem
{
	public tk2dSlicedSprite bgSprite;
	
	public tk2dSprite iconSprite;
	
	public TextMeshPro titleLabel;

	public TextMeshPro descLabel;
	
	
	public void Initialize( string iconSpriteName, string title, string desc )
	{
		iconSprite.SetSprite( iconSpriteName );
		
		titleLabel.text = title;

		descLabel.text = desc;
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

/*
 * Shows a list row sized to its background sprite's dimensions times the item's local scale;
 * Initialize and RefreshUi leave its contents unchanged.
 */
using UnityEngine;

public class HeroSkillPanelListItem : BaseListItem
{
	public tk2dSlicedSprite bgSprite;
	
	
	private void OnEnable()
	{
	}
	
	
	private void OnDisable()
	{
	}
	
	
	public void Initialize()
	{		
		RefreshUi();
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

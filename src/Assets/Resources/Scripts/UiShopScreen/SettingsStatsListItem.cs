/*
 * Shows one stats group as a title plus two parallel text columns of names and values, sized to
 * fit the text. Initialize fills the labels, uses a smaller font for two languages, then sets the
 * layout height to the headings text height plus 40 units and caches the resulting bounds as the
 * size reported to the list.
 */
using UnityEngine;
using TMPro;

public class SettingsStatsListItem : BaseListItem
{
	public tk2dUILayout uiLayout;
	
	public tk2dSlicedSprite bgSprite;
	
	public TextMeshPro titleLabel;
	
	public TextMeshPro headingsLabel;
	
	public TextMeshPro valuesLabel;

	private float mWidth;
	
	private float mHeight;
	
	
	public void Initialize( StatsGroup statsGroup )
	{
		SetStatsGroup( statsGroup );
		
		if ( PlayerDataManager.Instance.currentLanguage == LocLanguageType.Russian || PlayerDataManager.Instance.currentLanguage == LocLanguageType.SpanishLatinAmerica )
		{
			// Applied before measuring, so preferredHeight reflects the smaller 8.5 size.
			headingsLabel.fontSize = 8.5f;
			
			valuesLabel.fontSize = 8.5f;
		}
		
		mHeight = headingsLabel.preferredHeight + 40;
		
		Vector3 bottomLeft = uiLayout.GetMinBounds();
		
		Vector3 topRight = uiLayout.GetMaxBounds();
		
		// Keeps the bottom-left corner fixed and moves only the top edge; for example, headings
		// 120 units high give a layout 160 units high.
		uiLayout.SetBounds( bottomLeft, new Vector3( topRight.x, bottomLeft.y + mHeight, topRight.z ) );
		
		CalculateSize();
		
		RefreshUi();
	}
	
	
	public void SetStatsGroup( StatsGroup statsGroup )
	{
		titleLabel.text = statsGroup.title;
		
		headingsLabel.text = statsGroup.statNames;
		
		valuesLabel.text = statsGroup.statValues;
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

	
	public void CalculateSize()
	{		
		Vector3 topRight = uiLayout.GetMaxBounds();

		Vector3 bottomLeft = uiLayout.GetMinBounds();
	
		mWidth = topRight.x - bottomLeft.x;
		
		mHeight = topRight.y - bottomLeft.y;
	}
}

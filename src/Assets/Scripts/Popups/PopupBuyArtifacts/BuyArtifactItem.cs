/*
 * One selectable artifact cell in the buy-artifacts popup. SetArtifactDef stores the definition
 * and shows its large icon. A click raises the static OnArtifactSelected with that definition.
 * UpdateSelected then toggles the highlight on each cell.
 */
using UnityEngine;

public class BuyArtifactItem : MonoBehaviour 
{
	public delegate void ArtifactSelected(DefArtifact artifactDef);
	public static event ArtifactSelected OnArtifactSelected;

	public tk2dBaseSprite selectedSprite;
	public tk2dBaseSprite artifactSprite;
	public tk2dUIItem uiItem;
	
	DefArtifact mArtifactDef;
	
	void OnEnable()
	{
		uiItem.OnClick += HandleArtifactClicked;
	}
	
	void OnDisable()
	{
		uiItem.OnClick -= HandleArtifactClicked;
	}

	void HandleArtifactClicked()
	{
		if(OnArtifactSelected != null)
		{
			OnArtifactSelected(mArtifactDef);
		}
	}

	public void UpdateSelected(DefArtifact artifactDef)
	{
		// Matching is by defId, not by reference. SetArtifactDef must have run first, because
		// mArtifactDef is read here.
		if(mArtifactDef.defId == artifactDef.defId)
		{
			selectedSprite.gameObject.SetActive(true);
		}
		else
		{
			selectedSprite.gameObject.SetActive(false);
		}
	}

	public void SetArtifactDef(DefArtifact artifactDef)
		{
			mArtifactDef = artifactDef;
			
			artifactSprite.SetSprite(artifactDef.iconNameLarge);
		}
	}

/*
 * Fills the detail panel for the chosen artifact: name, purchase description and max-level line.
 */
using UnityEngine;

public class BuyArtifactSelectedItem : MonoBehaviour 
{
	public TMPro.TextMeshPro nameLabel;
    public TMPro.TextMeshPro descLabel;
    public TMPro.TextMeshPro maxLevelLabel;
    
    public void SetArtifactDef(DefArtifact artifactDef)
    {
        nameLabel.text = artifactDef.name;
	    descLabel.text = artifactDef.descriptionForPurchase;
	    // With no max level, the same template gets the localized ArtifactNoMaxLevel text in place
	    // of a number.
	    if(artifactDef.hasMaxLevel)
	    {
	        maxLevelLabel.text = L.Get("ArtifactMaxLevel").Replace("[level]", artifactDef.maxLevel.ToString());
	    }
	    else
	    {
	        maxLevelLabel.text = L.Get("ArtifactMaxLevel").Replace("[level]", L.Get("ArtifactNoMaxLevel"));
	    }
    }
}

/*
 * Holds one horizontal layer of block sprites and gives all of them the same tile sprite. Init
 * must supply the sprite collection before UpdateLayer is called, because UpdateLayer resolves the
 * tile name against that collection.
 */
using UnityEngine;
using System.Collections.Generic;

public class IsoTileBlockLayer : MonoBehaviour
{
    /// <summary>
    /// Assigned by the owner; IsoTileHandler hands every layer the same list instance.
    /// </summary>
    public List<List<int>> blockSortingOrderCache;

    public List<tk2dSprite> blocks;

    private TMPro.TextMeshPro mDepthLabel;
    private TMPro.TextMeshPro mIdLabel;
    private int mLayerId;
    private tk2dSpriteCollectionData mPlanetSpriteCollectionData;
    private string mTileSpriteName = string.Empty;

    public int layerId
    {
        get { return mLayerId; }
    }

    public string tileSpriteName
    {
        get { return mTileSpriteName; }
    }


    public void Init(GameObject isoTileLabelPrefab, tk2dSpriteCollectionData planetSpriteCollectionData)
    {
        mPlanetSpriteCollectionData = planetSpriteCollectionData;
    }

    public void UpdateLayer(int newLayerId, string tileSpriteName)
    {
        mLayerId = newLayerId;

        mTileSpriteName = tileSpriteName;
        // The name is resolved once per call and the same id goes to every block, so a layer
        // always shows a single sprite.
        int tileSpriteId = mPlanetSpriteCollectionData.GetSpriteIdByName(mTileSpriteName);
        for (int i = 0; i < blocks.Count; i++)
        {
            blocks[i].SetSprite(mPlanetSpriteCollectionData, tileSpriteId);
        }
    }
}

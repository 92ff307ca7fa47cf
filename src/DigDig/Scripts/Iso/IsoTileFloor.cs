/*
 * Applies one family of tile sprites to the floor's four sprite groups: top faces, left faces,
 * right faces and flat pieces. SetTileSprites builds four sprite names from a base name and
 * resolves them against the planet collection. It caches the resulting ids per base name and does
 * nothing when asked for the name already shown. Awake must run first, because it fetches the
 * collection and creates the cache that SetTileSprites uses.
 */
using UnityEngine;
using System.Collections.Generic;

public class IsoTileFloor : MonoBehaviour
{
    public List<tk2dSprite> normalTiles;
    public List<tk2dSprite> leftTiles;
    public List<tk2dSprite> rightTiles;
    public List<tk2dSprite> flatTiles;

    private tk2dSpriteCollectionData mPlanetSpriteCollectionData;

    private string mCurTileSpriteName = string.Empty;
    /// <summary>
    /// Lets the early-out apply only after a real call, so the first call always sets the sprites,
    /// whatever the initial name field holds.
    /// </summary>
    private bool mTilesSetOnce = false;

    /// <summary>
    /// Keyed by base sprite name; an entry is added on the first request for a name and reused
    /// afterwards, so each name is looked up in the collection once.
    /// </summary>
    private Dictionary<string, TileSpriteIds> mTileSpriteIdsBySpriteName;
    /// <summary>
    /// Scratch value reused across calls: TryGetValue or the lookup below fills it, then the four
    /// loops read it.
    /// </summary>
    private TileSpriteIds mTempTileSpriteIds;

    private struct TileSpriteIds
    {
        public int topSpriteId;
        public int leftSpriteId;
        public int rightSpriteId;
        public int flatSpriteId;
    }

    void Awake()
    {
        mPlanetSpriteCollectionData = Singleton<SpriteCollectionManager>.Instance.GetSpriteCollection(SpriteCollectionType.Planet);

        mTileSpriteIdsBySpriteName = new Dictionary<string, TileSpriteIds>();
    }

    public void SetTileSprites(string tileSpriteName)
    {
        if (mTilesSetOnce)
        {
            if (mCurTileSpriteName.Equals(tileSpriteName))
            {
                return;
            }
        }

        if (!mTileSpriteIdsBySpriteName.TryGetValue(tileSpriteName, out mTempTileSpriteIds))
        {
            // Example: base name "rock" gives "rock_top", "rock_top_left", "rock_top_right" and
            // "rock_top_flat"; the side and flat names extend the top name, not the base name.
            string topSpriteName = tileSpriteName + "_top";

            mTempTileSpriteIds = new TileSpriteIds();
            mTempTileSpriteIds.topSpriteId = mPlanetSpriteCollectionData.GetSpriteIdByName(topSpriteName);
            mTempTileSpriteIds.leftSpriteId = mPlanetSpriteCollectionData.GetSpriteIdByName(topSpriteName + "_left");
            mTempTileSpriteIds.rightSpriteId = mPlanetSpriteCollectionData.GetSpriteIdByName(topSpriteName + "_right");
            mTempTileSpriteIds.flatSpriteId = mPlanetSpriteCollectionData.GetSpriteIdByName(topSpriteName + "_flat");

            // Add cannot meet a duplicate key here, because this branch runs only when TryGetValue
            // found none.
            mTileSpriteIdsBySpriteName.Add(tileSpriteName, mTempTileSpriteIds);
        }

        for (int i = 0; i < normalTiles.Count; i++)
        {
            normalTiles[i].SetSprite(mPlanetSpriteCollectionData, mTempTileSpriteIds.topSpriteId);
        }
        for (int i = 0; i < leftTiles.Count; i++)
        {
            leftTiles[i].SetSprite(mPlanetSpriteCollectionData, mTempTileSpriteIds.leftSpriteId);
        }
        for (int i = 0; i < rightTiles.Count; i++)
        {
            rightTiles[i].SetSprite(mPlanetSpriteCollectionData, mTempTileSpriteIds.rightSpriteId);
        }
        for (int i = 0; i < flatTiles.Count; i++)
        {
            flatTiles[i].SetSprite(mPlanetSpriteCollectionData, mTempTileSpriteIds.flatSpriteId);
        }

        // Recorded only after all four groups are updated, so the early-out compares against what
        // is actually displayed.
        mCurTileSpriteName = tileSpriteName;
        mTilesSetOnce = true;
    }
}

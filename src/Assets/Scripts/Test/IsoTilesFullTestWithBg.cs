/*
 * Test scene for an endless dig through stacked isometric block layers with parallax backgrounds.
 * Start builds numLayers layers of blocks and caches each block's sorting order. Each click tweens
 * the tiles up by one layer gap, the walls by twice that and the dirt backdrop by 0.3 of it. Once
 * the fall time has passed, HandleBlocksFinishedDropping moves the emptied top layer to the
 * bottom, passes the sorting orders along, and wraps the backdrop and wall tiles.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class IsoTilesFullTestWithBg : MonoBehaviour {

    public GameObject tilesParent;
    public GameObject isoTilePrefab;
    public GameObject tunnelWallOverlay;
    public GameObject dirtBgParent;
    public List<tk2dBaseSprite> dirtBgSprites;
    public List<tk2dBaseSprite> leftWallSprites;
    public List<tk2dBaseSprite> rightWallSprites;
    public int numLayers;
    public int numRows;
    public int numColumns;
    public float tileRowGapY;
    public float tileGapX;
    public float tileGapY;
    public float layerGapY;
    public int highestSortingOrder;
    public string tileSpriteName;
    public float digVelocityY;

    /// <summary>
    /// Index of the layer currently on top; it counts up to the layer count, then wraps to 0.
    /// </summary>
    private int mCurBlockLayerParentIndex;
    private List<List<tk2dSprite>> mBlockLayers;
    /// <summary>
    /// Sorting orders by slot rather than by layer object, so each order stays with a depth as
    /// layers move.
    /// </summary>
    private List<List<int>> mBlockSortingOrderCache;
    private List<Transform> mBlockLayerParents;
    private int mCurDirtBgTileIndex;
    private float mDirtBgStartPosY;
    private float mDirtBgTileHeight;
    private int mCurWallTileIndex;
    private float mWallStartPosY;
    private float mWallTileHeight;
    private float blockFallTimeS = 0.4f;
    private bool mBlocksDropping;
    private float mCurBlockDroppingTimeS;
    private float tunnelWallParallaxMultiplier = 2;
    private float dirtBgParallaxMultiplier = 0.3f;
    private float mExtraTimeForBlockDestruction = 0.03f;

    private void Start() {
        mDirtBgStartPosY = dirtBgParent.transform.GetPositionY();
        mWallStartPosY = tunnelWallOverlay.transform.GetPositionY();
        // The first sprites in these lists are treated as tk2dTiledSprite to read the tile height
        // used for wrapping.
        mDirtBgTileHeight = (dirtBgSprites[0] as tk2dTiledSprite).dimensions.y;
        mWallTileHeight = (leftWallSprites[0] as tk2dTiledSprite).dimensions.y;
        mBlockLayers = new List<List<tk2dSprite>>();
        mBlockSortingOrderCache = new List<List<int>>();
        mBlockLayerParents = new List<Transform>();
        for (int layerIndex = 0; layerIndex < numLayers; layerIndex++) {
            List<tk2dSprite> sprites = new List<tk2dSprite>();
            List<int> sortingOrders = new List<int>();
            GameObject layerParent = new GameObject("Layer" + layerIndex);
            layerParent.transform.SetParent(tilesParent.transform, false);
            layerParent.transform.SetLocalPositionY(-(layerIndex * layerGapY));
            mBlockLayerParents.Add(layerParent.transform);
            for (int rowIndex = 0; rowIndex < numRows; rowIndex++) {
                for (int colIndex = 0; colIndex < numColumns; colIndex++) {
                    // Only blocks in row 0 or column 0 are created, which gives the two front
                    // edges of each layer.
                    if (rowIndex != 0 && colIndex != 0) {
                        continue;
                    }
                    tk2dSprite block = Helpers.CreateInstance<tk2dSprite>(isoTilePrefab, layerParent.transform, false);
                    block.transform.name = string.Format("tile_{0}_{1}", rowIndex, colIndex);
                    // The X offset is (col - row) * tileGapX, so row 1 col 0 sits one gap left and
                    // row 0 col 1 one gap right.
                    block.transform.SetLocalPositionXY((colIndex * tileGapX) - (rowIndex * tileGapX), (rowIndex * tileRowGapY) + (colIndex * tileGapY));
                    // Nearer blocks draw in front: with highest 1000 and a 3x3 grid, layer 1 row 0
                    // col 2 gets 1000 - 0 - 2 - 9 = 989.
                    int sortingOrder = highestSortingOrder - rowIndex - colIndex - layerIndex * numRows * numColumns;
                    block.SortingOrder = sortingOrder;
                    sortingOrders.Add(sortingOrder);
                    sprites.Add(block);
                }
            }
            mBlockLayers.Add(sprites);
            mBlockSortingOrderCache.Add(sortingOrders);
        }
    }

    private void Update() {
        if (!mBlocksDropping && Input.GetMouseButtonDown(0)) {
            mBlocksDropping = true;
            // The tweens run 0.37 s while the countdown runs 0.4 s, so the finish handler runs
            // after they have settled.
            tilesParent.transform.DOMoveY(tilesParent.transform.GetPositionY() + layerGapY, blockFallTimeS - mExtraTimeForBlockDestruction);
            tunnelWallOverlay.transform.DOMoveY(tunnelWallOverlay.transform.GetPositionY() + layerGapY * tunnelWallParallaxMultiplier, blockFallTimeS - mExtraTimeForBlockDestruction);
            dirtBgParent.transform.DOMoveY(dirtBgParent.transform.GetPositionY() + layerGapY * dirtBgParallaxMultiplier, blockFallTimeS - mExtraTimeForBlockDestruction);
            mCurBlockDroppingTimeS = blockFallTimeS;
        } else if (mBlocksDropping) {
            mCurBlockDroppingTimeS -= UnityEngine.Time.deltaTime;
            if (mCurBlockDroppingTimeS <= 0) {
                HandleBlocksFinishedDropping();
            }
        }
    }

    private void HandleBlocksFinishedDropping() {
        mBlocksDropping = false;
        // The tiles parent has risen one gap per click. Placing the top layer at -(count + index)
        // gaps puts it below the others: with 4 layers and index 0 it goes to -4 gaps.
        mBlockLayerParents[mCurBlockLayerParentIndex].SetLocalPositionY(-((mBlockLayerParents.Count + mCurBlockLayerParentIndex) * layerGapY));
        mCurBlockLayerParentIndex++;
        for (int o = 0; o < mBlockLayers.Count; o++) {
            // Layer (index + o) mod count gets slot o's orders, so the new top layer takes the top
            // orders.
            int index = mCurBlockLayerParentIndex + o;
            if (index >= mBlockLayers.Count) {
                index -= mBlockLayers.Count;
            }
            for (int i = 0; i < mBlockLayers[o].Count; i++) {
                mBlockLayers[index][i].SortingOrder = mBlockSortingOrderCache[o][i];
            }
        }
        // After a full cycle everything returns to its starting layout, which keeps the positions
        // from growing without limit.
        if (mCurBlockLayerParentIndex >= mBlockLayerParents.Count) {
            mCurBlockLayerParentIndex = 0;
            tilesParent.transform.SetPositionY(0);
            tilesParent.transform.SetLocalPositionY(0);
            for (int i = 0; i < mBlockLayerParents.Count; i++) {
                mBlockLayerParents[i].SetLocalPositionY(-(i * layerGapY));
            }
        }
        // Dirt bg
        if (dirtBgParent.transform.GetPositionY() >= (mCurDirtBgTileIndex + 1) * mDirtBgTileHeight + mDirtBgStartPosY) {
            Transform dirtTransform = dirtBgSprites[mCurDirtBgTileIndex].transform;
            dirtTransform.SetPositionY(dirtTransform.GetPositionY() - (dirtBgSprites.Count * mDirtBgTileHeight));
            mCurDirtBgTileIndex++;
            if (mCurDirtBgTileIndex >= dirtBgSprites.Count) {
                mCurDirtBgTileIndex = 0;
                dirtBgParent.transform.TranslatePositionY(-(dirtBgSprites.Count * mDirtBgTileHeight));
                // When every tile has been moved, the parent shifts back by the whole column and
                // tiles are restacked with tile 0 highest, at (count - 1) tile heights.
                for (int i = 0; i < dirtBgSprites.Count; i++) {
                    dirtBgSprites[i].transform.SetLocalPositionY((dirtBgSprites.Count - i - 1) * mDirtBgTileHeight);
                }
            }
        }
        // Walls
        if (tunnelWallOverlay.transform.GetPositionY() >= (mCurWallTileIndex + 1) * mWallTileHeight + mWallStartPosY) {
            Transform leftTransform = leftWallSprites[mCurWallTileIndex].transform;
            leftTransform.SetPositionY(leftTransform.GetPositionY() - leftWallSprites.Count * mWallTileHeight);
            Transform rightTransform = rightWallSprites[mCurWallTileIndex].transform;
            // Right walls copy the left wall's new Y, so both sides stay level. The lists are read
            // as the same length.
            rightTransform.SetPositionY(leftTransform.GetPositionY());
            mCurWallTileIndex++;
            if (mCurWallTileIndex >= leftWallSprites.Count) {
                mCurWallTileIndex = 0;
                tunnelWallOverlay.transform.TranslatePositionY(-(leftWallSprites.Count * mWallTileHeight));
                for (int i = 0; i < leftWallSprites.Count; i++) {
                    float y = (leftWallSprites.Count - i - 1) * mWallTileHeight;
                    leftWallSprites[i].transform.SetLocalPositionY(y);
                    rightWallSprites[i].transform.SetLocalPositionY(y);
                }
            }
        }
    }
}

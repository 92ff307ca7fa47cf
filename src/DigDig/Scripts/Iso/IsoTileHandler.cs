/*
 * Drives the scrolling dig view. A ring of isometric block layers, a parallax dirt background and
 * two tunnel wall strips are built once and reused instead of being created per dig. Init sizes
 * the ring and the wall strips from the screen height, builds the sprites, and fills the layers
 * with consecutive layer ids from the planet timeline. DestroyBlockLayer starts a fast or slow
 * tween sequence whose end callback arms a countdown in Update. When the countdown expires,
 * HandleBlocksTransitionFinished recycles the top layer to the bottom, reapplies sorting orders
 * and wraps the background and wall tiles, then OnDirtLayerDestroyed fires.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class IsoTileHandler : MonoBehaviour
{
    /// <summary>
    /// Used as the full tween length of a fast dig.
    /// </summary>
    public const float DELAY_AFTER_BLOCK_DESTROYED_DIGGING_QUICKLY = 0.3f;
    public const float DELAY_AFTER_BLOCK_DESTROYED_DIGGING_SLOWLY = 0.4f;
    /// <summary>
    /// Length of the second, sliding phase of a slow dig.
    /// </summary>
    public const float TWEEN_DURATION_SLIDE_EVERYTHING_UP_WHILE_DIGGING_SLOWLY = 0.4f;

    /// <summary>
    /// Travel per dig relative to layerGapY. Walls move twice as far as blocks and the dirt
    /// background under a third as far; with layerGapY 100, blocks move 100, walls 200 and
    /// background 30.
    /// </summary>
    private const float TUNNEL_WALL_PARALLAX_MULTIPLIER = 2f;
    private const float DIRT_BG_PARALLAX_MULTIPLIER = 0.3f;

    /// <summary>
    /// Countdown after a slow dig's tweens end; a fast dig uses zero.
    /// </summary>
    private const float TIME_BUFFER_FOR_DIRT_LAYER_DESTRUCTION = 0.03f;

    /// <summary>
    /// Distance of the handler below the top screen extent; on iPhone X the UI offset is subtracted
    /// as well.
    /// </summary>
    private const float ISO_TILES_Y_OFFSET_FROM_TOP_OF_SCREEN = 240;

    public IsoTileFloor isoTileFloor;
    public GameObject tilesParent;
    public GameObject isoTilePrefab;
    public GameObject tunnelWallOverlay;
    public GameObject dirtBgParent;
    public GameObject leftWallParent;
    public GameObject rightWallParent;
    public GameObject isoTileLabelPrefab;
    public tk2dSprite dirtBgSpritePrefab;
    public tk2dTiledSprite leftWallSpritePrefab;
    public tk2dTiledSprite rightWallSpritePrefab;

    public GameObject blockMask;

    public int numRows;
    public int numColumns;

    public float tileRowGapY;
    public float tileGapX;
    public float tileGapY;
    public float layerGapY;

    /// <summary>
    /// Sorting order of the frontmost block in the first layer; every other block's order is
    /// counted down from this value.
    /// </summary>
    public int highestSortingOrder;

    public delegate void DirtLayerDestroyed();
    /// <summary>
    /// Raised from Update after a dig's transition has finished and the layers have been recycled.
    /// </summary>
    public static event DirtLayerDestroyed OnDirtLayerDestroyed;

    private List<tk2dBaseSprite> mDirtBgSprites;
    private List<tk2dBaseSprite> mLeftWallSprites;
    private List<tk2dBaseSprite> mRightWallSprites;

    /// <summary>
    /// Id given to the next layer that is filled. It starts at Init's id, rises by one per filled
    /// layer and never wraps.
    /// </summary>
    private int mNextLayerId;
    /// <summary>
    /// Ring index of the layer currently at the top, kept between 0 and the layer count minus one.
    /// </summary>
    private int mCurBlockLayerParentIndex;

    private List<IsoTileBlockLayer> mIsoTileBlockLayers;
    /// <summary>
    /// One list of sorting orders per screen slot, slot 0 being the top, built in Init. The orders
    /// belong to slots rather than layer objects, so they are reapplied as layers rotate.
    /// </summary>
    private List<List<int>> mBlockSortingOrderCache;
    private List<Transform> mBlockLayerParents;

    /// <summary>
    /// Next dirt background sprite to recycle; list index 0 is the highest tile.
    /// </summary>
    private int mCurDirtBgTileIndex;
    /// <summary>
    /// Parent's world Y at Init, the baseline for the recycle thresholds.
    /// </summary>
    private float mDirtBgStartPosY;
    private float mDirtBgTileHeight;

    /// <summary>
    /// Next wall tile pair to recycle; the index is shared by the left and right lists.
    /// </summary>
    private int mCurWallTileIndex;
    private float mWallStartPosY;
    private float mWallTileHeight;

    private PlanetTimeline mPlanetTimeline;

    private tk2dSpriteCollectionData mPlanetSpriteCollectionData;

    private GameObject mDirtTopArea;

    private bool mTransitioning;
    /// <summary>
    /// Armed by the tween-end callbacks and cleared when the countdown expires.
    /// </summary>
    private bool mCountdownRunning;
    private float mCurDelayTimeS;
    private bool mDiggingFast;

    private string mCaveWallOverlaySpriteName;

    public bool dirtLayerBeingDestroyed
    {
        get
        {
            return mTransitioning;
        }
    }

    public bool diggingFast
    {
        get
        {
            return mDiggingFast;
        }
    }

    public void Init(int initialBlockLayerId, PlanetTimeline planetTimeline, DirtTopArea dirtTopArea)
    {
        mPlanetSpriteCollectionData = Singleton<SpriteCollectionManager>.Instance.GetSpriteCollection(SpriteCollectionType.Planet);
        mPlanetTimeline = planetTimeline;
        mDirtTopArea = dirtTopArea.gameObject;

        // The planet id is formatted with two digits, so id 3 gives "planet03_cave_wall_overlay".
        mCaveWallOverlaySpriteName = string.Format("planet{0}_cave_wall_overlay", Singleton<PlayerDataManager>.Instance.activePlanetDef.defId.ToString("00"));

        if (Helpers.isIphoneX)
        {
            transform.SetLocalPositionY((Helpers.ScreenExtentsHeight - ISO_TILES_Y_OFFSET_FROM_TOP_OF_SCREEN) - Constants.IPHONE_X_UI_OFFSET_Y);
        }
        else
        {
            transform.SetLocalPositionY(Helpers.ScreenExtentsHeight - ISO_TILES_Y_OFFSET_FROM_TOP_OF_SCREEN);
        }
        
        // The height of the HUD's list background marks the bottom of the play area, so
        // screenHeight covers only the area above it.
        float screenStartY = Singleton<ClickGame>.Instance.gameHud.listsBgSprite.dimensions.y;
        float screenExtentsHeight = Helpers.ScreenExtentsHeight;
        float screenHeight = screenExtentsHeight - screenStartY;

        // A temporary instance made only to read the wall tile height; it is destroyed right away.
        tk2dTiledSprite dummyTiledSpr = Instantiate(leftWallSpritePrefab);
        dummyTiledSpr.SetSprite(mPlanetSpriteCollectionData, mPlanetSpriteCollectionData.GetSpriteIdByName(mCaveWallOverlaySpriteName));
        mWallTileHeight = dummyTiledSpr.dimensions.y;
        Destroy(dummyTiledSpr.gameObject);

        // One tile beyond what covers screenHeight; for example, screenHeight 1000 and tile height
        // 300 give ceil(3.33) + 1 = 5.
        int numWallTilesNeeded = Mathf.CeilToInt(screenHeight / mWallTileHeight) + 1;

        mDirtBgSprites = new List<tk2dBaseSprite>();
        mLeftWallSprites = new List<tk2dBaseSprite>();
        mRightWallSprites = new List<tk2dBaseSprite>();

        // Puts the wall overlay one tile below the bottom of the play area.
        tunnelWallOverlay.transform.SetPositionY(screenStartY - mWallTileHeight);

        CreateDirtBgTiles();
        CreateWallTiles(numWallTilesNeeded);

        mNextLayerId = initialBlockLayerId;

        // Read after the tiles are created and the overlay is placed, so the thresholds in
        // HandleBlocksTransitionFinished start from these positions.
        mDirtBgStartPosY = dirtBgParent.transform.GetPositionY();
        mWallStartPosY = tunnelWallOverlay.transform.GetPositionY();

        mIsoTileBlockLayers = new List<IsoTileBlockLayer>();
        mBlockSortingOrderCache = new List<List<int>>();
        mBlockLayerParents = new List<Transform>();
        
        // For example, screenHeight 1000 and layerGapY 200 give ceil(4.25) + 1 = 6 layers.
        int numBlockLayersNeeded = Mathf.CeilToInt((screenHeight - 150) / layerGapY) + 1;

        for (int layerIndex = 0; layerIndex < numBlockLayersNeeded; layerIndex++)
        {
            List<tk2dSprite> blocks = new List<tk2dSprite>();
            List<int> blockSortingOrders = new List<int>();

            GameObject blockLayerParent = new GameObject("Layer" + layerIndex);
            blockLayerParent.transform.SetParent(tilesParent.transform, false);
            blockLayerParent.transform.SetLocalPositionY(-(layerIndex * layerGapY));
            mBlockLayerParents.Add(blockLayerParent.transform);

            for (int rowIndex = 0; rowIndex < numRows; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < numColumns; columnIndex++)
                {
                    // Only cells in row 0 or column 0 are built, so a layer holds numRows +
                    // numColumns - 1 blocks, which is 7 for a 4 by 4 grid.
                    if (rowIndex != 0 && columnIndex != 0)
                    {
                        continue;
                    }

                    tk2dSprite block = Helpers.CreateInstance<tk2dSprite>(isoTilePrefab, blockLayerParent.transform, false);
                    block.transform.name = string.Format("tile_{0}_{1}", rowIndex, columnIndex);

                    // Isometric placement: x = (column - row) * tileGapX and y = row * tileRowGapY
                    // + column * tileGapY. Row 0, column 2 sits at (2 * tileGapX, 2 * tileGapY).
                    block.transform.SetLocalPositionXY((columnIndex * tileGapX) - (rowIndex * tileGapX), (rowIndex * tileRowGapY) + (columnIndex * tileGapY));

                    // Orders drop by one per row or column step and by numRows * numColumns per
                    // layer. Row + column is at most numRows + numColumns - 2, which is below
                    // numRows * numColumns, so layers never share an order. With highest 1000 on a
                    // 4 by 4 grid, layer 1, row 0, column 2 gets 1000 - 0 - 2 - 16 = 982.
                    int sortingOrder = highestSortingOrder - rowIndex - columnIndex - (layerIndex * numRows * numColumns);
                    block.SortingOrder = sortingOrder;
                    blockSortingOrders.Add(sortingOrder);

                    blocks.Add(block);
                }
            }

            IsoTileBlockLayer isoTileBlockLayer = blockLayerParent.AddComponent<IsoTileBlockLayer>();
            isoTileBlockLayer.blockSortingOrderCache = mBlockSortingOrderCache;
            isoTileBlockLayer.blocks = blocks;
            // Init must come before UpdateLayer, which needs the collection.
            isoTileBlockLayer.Init(isoTileLabelPrefab, mPlanetSpriteCollectionData);
            isoTileBlockLayer.UpdateLayer(mNextLayerId, mPlanetTimeline.GetTileSpriteNameForLayer(mNextLayerId));
            mIsoTileBlockLayers.Add(isoTileBlockLayer);

            mBlockSortingOrderCache.Add(blockSortingOrders);

            // The floor takes the sprites of the top layer.
            if (layerIndex == 0)
            {
                isoTileFloor.SetTileSprites(mIsoTileBlockLayers[0].tileSpriteName);
            }

            // After the loop, this holds the id the first recycled layer will take.
            mNextLayerId++;
        }
    }

    private void CreateDirtBgTiles()
    {
        // The count depends on the device only, not on the screen height.
        int numTilesNeeded = 3;

        if (Helpers.isIphoneX)
        {
            numTilesNeeded = 4;
        }

        for (int i = 0; i < numTilesNeeded; i++)
        {
            tk2dSprite bgSprite = Instantiate(dirtBgSpritePrefab);
            string spriteName = string.Format("planet{0}_dirt_bg_00", Singleton<PlayerDataManager>.Instance.activePlanetDef.defId.ToString("00"));
            bgSprite.SetSprite(mPlanetSpriteCollectionData, mPlanetSpriteCollectionData.GetSpriteIdByName(spriteName));
            bgSprite.transform.SetParent(dirtBgParent.transform);

            if (i == 0)
            {
                // The first tile's height spaces all the tiles.
                mDirtBgTileHeight = bgSprite.GetSpriteHeight();
            }

            bgSprite.transform.SetLocalPositionXY(0, i * mDirtBgTileHeight);

            // Inserting at the front makes index 0 the highest tile, the order the recycling in
            // HandleBlocksTransitionFinished walks.
            mDirtBgSprites.Insert(0, bgSprite);
        }
    }

    private void CreateWallTiles(int numWallTilesNeeded)
    {
        for (int i = 0; i < numWallTilesNeeded; i++)
        {
            tk2dTiledSprite leftWallSpr = Instantiate(leftWallSpritePrefab);
            leftWallSpr.SetSprite(mPlanetSpriteCollectionData, mPlanetSpriteCollectionData.GetSpriteIdByName(mCaveWallOverlaySpriteName));
            leftWallSpr.transform.SetParent(leftWallParent.transform);
            leftWallSpr.transform.SetLocalPositionY(i * mWallTileHeight);

            // Same front insertion as the background, so one index addresses a matching left and
            // right pair.
            mLeftWallSprites.Insert(0, leftWallSpr);
        }

        for (int i = 0; i < numWallTilesNeeded; i++)
        {
            tk2dTiledSprite rightWallSpr = Instantiate(rightWallSpritePrefab);
            rightWallSpr.SetSprite(mPlanetSpriteCollectionData, mPlanetSpriteCollectionData.GetSpriteIdByName(mCaveWallOverlaySpriteName));
            rightWallSpr.transform.SetParent(rightWallParent.transform);
            rightWallSpr.transform.SetLocalPositionY(i * mWallTileHeight);

            mRightWallSprites.Insert(0, rightWallSpr);
        }
    }

    void Update()
    {
        // The countdown only advances during a dig and after a tween-end callback has armed it.
        if (mCountdownRunning && mTransitioning)
        {
            mCurDelayTimeS -= Time.deltaTime;

            if (mCurDelayTimeS <= 0)
            {
                // Cleared before the finish handler runs, so each armed countdown fires once.
                mCountdownRunning = false;

                HandleBlocksTransitionFinished();

                // Subscribers run after the layers are recycled and mTransitioning is false.
                if (OnDirtLayerDestroyed != null)
                {
                    OnDirtLayerDestroyed();
                }
            }
        }
    }

    public void DestroyBlockLayer(bool digFast)
    {
        mTransitioning = true;
        // Read again when the transition finishes, to decide whether the floor is updated there.
        mDiggingFast = digFast;

        if (digFast)
        {
            TransitionFastDigging();
        }
        else
        {
            TransitionSlowDigging();
        }
    }

    private void TransitionFastDigging()
    {
        Sequence sequence = DOTween.Sequence();

        float tweenDuration = DELAY_AFTER_BLOCK_DESTROYED_DIGGING_QUICKLY;
        // Blocks, walls and background rise together over 0.3 s with linear easing.
        sequence.Insert(0, tilesParent.transform.DOMoveY(tilesParent.transform.GetPositionY() + layerGapY, tweenDuration).SetEase(Ease.Linear));
        sequence.Insert(0, tunnelWallOverlay.transform.DOMoveY(tunnelWallOverlay.transform.GetPositionY() + (layerGapY * TUNNEL_WALL_PARALLAX_MULTIPLIER), tweenDuration).SetEase(Ease.Linear));
        sequence.Insert(0, dirtBgParent.transform.DOMoveY(dirtBgParent.transform.GetPositionY() + (layerGapY * DIRT_BG_PARALLAX_MULTIPLIER), tweenDuration).SetEase(Ease.Linear));

        // Runs after the inserted tweens end; its zero countdown lets the next Update finish the
        // dig.
        sequence.AppendCallback(TweenCompleteFastDigging);
    }

    private void TransitionSlowDigging()
    {
        Sequence sequence = DOTween.Sequence();

        // Length of phase one; phase two starts at this time.
        float tweenDuration = 0.37f;
        // Phase one: the floor, mask and dirt top sink by layerGapY while the floor and dirt top
        // shake.
        sequence.Insert(0, isoTileFloor.transform.DOMoveY(isoTileFloor.transform.GetPositionY() - layerGapY, tweenDuration).SetEase(Ease.Linear));
        sequence.Insert(0, blockMask.transform.DOMoveY(blockMask.transform.GetPositionY() - layerGapY, tweenDuration).SetEase(Ease.Linear));
        sequence.Insert(0, mDirtTopArea.transform.DOMoveY(mDirtTopArea.transform.GetPositionY() - layerGapY, tweenDuration).SetEase(Ease.Linear));
        sequence.Insert(0, isoTileFloor.transform.DOShakePosition(tweenDuration, new Vector3(15,3,0), 100, 90, false, true).SetEase(Ease.Linear));

        sequence.Insert(0, mDirtTopArea.transform.DOShakePosition(tweenDuration, new Vector3(5, 3f, 0), 50, 45, false, true).SetEase(Ease.Linear));

        // Appended while only phase-one tweens exist, so it fires at 0.37 s, at the bottom of the
        // dip.
        sequence.AppendCallback(SlowDiggingUpdateTileFloor);
        // Targets were read when the sequence was built, so floor, mask and dirt top return to
        // their start while blocks, walls and background rise with the fast-path parallax. The
        // sequence ends at 0.37 + 0.4 = 0.77 s.
        sequence.Insert(tweenDuration, isoTileFloor.transform.DOMoveY(isoTileFloor.transform.GetPositionY(), TWEEN_DURATION_SLIDE_EVERYTHING_UP_WHILE_DIGGING_SLOWLY).SetEase(Ease.Linear));
        sequence.Insert(tweenDuration, blockMask.transform.DOMoveY(blockMask.transform.GetPositionY(), TWEEN_DURATION_SLIDE_EVERYTHING_UP_WHILE_DIGGING_SLOWLY).SetEase(Ease.Linear));
        sequence.Insert(tweenDuration, tilesParent.transform.DOMoveY(tilesParent.transform.GetPositionY() + layerGapY, TWEEN_DURATION_SLIDE_EVERYTHING_UP_WHILE_DIGGING_SLOWLY).SetEase(Ease.Linear));
        sequence.Insert(tweenDuration, mDirtTopArea.transform.DOMoveY(mDirtTopArea.transform.GetPositionY(), TWEEN_DURATION_SLIDE_EVERYTHING_UP_WHILE_DIGGING_SLOWLY).SetEase(Ease.Linear));
        sequence.Insert(tweenDuration, tunnelWallOverlay.transform.DOMoveY(tunnelWallOverlay.transform.GetPositionY() + (layerGapY * TUNNEL_WALL_PARALLAX_MULTIPLIER), TWEEN_DURATION_SLIDE_EVERYTHING_UP_WHILE_DIGGING_SLOWLY).SetEase(Ease.Linear));
        sequence.Insert(tweenDuration, dirtBgParent.transform.DOMoveY(dirtBgParent.transform.GetPositionY() + (layerGapY * DIRT_BG_PARALLAX_MULTIPLIER), TWEEN_DURATION_SLIDE_EVERYTHING_UP_WHILE_DIGGING_SLOWLY).SetEase(Ease.Linear));

        // After the sequence, a 0.03 s countdown runs before the dig finishes.
        sequence.AppendCallback(TweenCompleteSlowDigging);
    }

    private void SlowDiggingUpdateTileFloor()
    {
        // The layer after the current top, wrapping to 0, becomes the top once the current one is
        // recycled, so the floor switches to it early.
        int nextBlockLayerIndex = mCurBlockLayerParentIndex + 1;
        if (nextBlockLayerIndex >= mBlockLayerParents.Count)
        {
            nextBlockLayerIndex = 0;
        }
        isoTileFloor.SetTileSprites(mIsoTileBlockLayers[nextBlockLayerIndex].tileSpriteName);
    }

    private void TweenCompleteFastDigging()
    {
        // A zero delay finishes the dig on the next Update.
        mCurDelayTimeS = 0f;
        mCountdownRunning = true;
    }

    private void TweenCompleteSlowDigging()
    {
        mCurDelayTimeS = TIME_BUFFER_FOR_DIRT_LAYER_DESTRUCTION;
        mCountdownRunning = true;
    }

    private void HandleBlocksTransitionFinished()
    {
        mTransitioning = false;

        // The top layer, now scrolled off, is reused as the newest and deepest layer.
        mIsoTileBlockLayers[mCurBlockLayerParentIndex].UpdateLayer(mNextLayerId, mPlanetTimeline.GetTileSpriteNameForLayer(mNextLayerId));
        mNextLayerId++;

        // Placed one gap below the deepest layer. With 6 layers and index 0 it goes to -6 *
        // layerGapY, under layer 5 at -5 * layerGapY; adding the index makes up for tilesParent
        // having risen once per layer already recycled.
        mBlockLayerParents[mCurBlockLayerParentIndex].SetLocalPositionY(-((mBlockLayerParents.Count + mCurBlockLayerParentIndex) * layerGapY));
        mCurBlockLayerParentIndex++;

        // Slot i now holds layer (index + i) mod count and takes slot i's cached orders, so the
        // top layer draws in front. With 6 layers and index 2, slot 0 is layer 2 and slot 4 is
        // layer 0.
        for (int i = 0; i < mIsoTileBlockLayers.Count; i++)
        {
            int blockLayerIndex = mCurBlockLayerParentIndex + i;
            if (blockLayerIndex >= mIsoTileBlockLayers.Count)
            {
                blockLayerIndex -= mIsoTileBlockLayers.Count;
            }

            for (int j = 0; j < mIsoTileBlockLayers[blockLayerIndex].blocks.Count; j++)
            {
                mIsoTileBlockLayers[blockLayerIndex].blocks[j].SortingOrder = mBlockSortingOrderCache[i][j];
            }
        }

        // Once every layer has been recycled, the ring matches Init's arrangement, so tilesParent
        // returns to zero and each layer returns to its starting local offset.
        if (mCurBlockLayerParentIndex >= mBlockLayerParents.Count)
        {
            mCurBlockLayerParentIndex = 0;

            tilesParent.transform.SetPositionY(0);
            tilesParent.transform.SetLocalPositionY(0);

            for (int i = 0; i < mBlockLayerParents.Count; i++)
            {
                mBlockLayerParents[i].SetLocalPositionY(-(i * layerGapY));
            }
        }

        // The slow path already set the floor mid-tween.
        if (mDiggingFast)
        {
            isoTileFloor.SetTileSprites(mIsoTileBlockLayers[mCurBlockLayerParentIndex].tileSpriteName);
        }

        // Recycles at most one tile per call once the parent rises a full tile height past the
        // last threshold. With height 512, start 0 and index 0, at parent Y 512 the top tile drops
        // 3 * 512, below the bottom tile.
        if (dirtBgParent.transform.GetPositionY() >= ((mCurDirtBgTileIndex + 1) * mDirtBgTileHeight) + mDirtBgStartPosY)
        {
            Transform dirtBgTransform = mDirtBgSprites[mCurDirtBgTileIndex].transform;
            dirtBgTransform.SetPositionY(dirtBgTransform.GetPositionY() - (mDirtBgSprites.Count * mDirtBgTileHeight));

            mCurDirtBgTileIndex++;
            // After a full cycle, the parent drops by the whole strip and the Init layout is
            // restored, which leaves every tile at the same world position.
            if (mCurDirtBgTileIndex >= mDirtBgSprites.Count)
            {
                mCurDirtBgTileIndex = 0;

                dirtBgParent.transform.TranslatePositionY(-(mDirtBgSprites.Count * mDirtBgTileHeight));

                for (int i = 0; i < mDirtBgSprites.Count; i++)
                {
                    mDirtBgSprites[i].transform.SetLocalPositionY((mDirtBgSprites.Count - i - 1) * mDirtBgTileHeight);
                }
            }
        }

        if (tunnelWallOverlay.transform.GetPositionY() >= ((mCurWallTileIndex + 1) * mWallTileHeight) + mWallStartPosY)
        {
            Transform leftWallTransform = mLeftWallSprites[mCurWallTileIndex].transform;
            leftWallTransform.SetPositionY(leftWallTransform.GetPositionY() - (mLeftWallSprites.Count * mWallTileHeight));

            Transform rightWallTransform = mRightWallSprites[mCurWallTileIndex].transform;
            // The right wall copies the left wall's new Y, keeping the two strips paired.
            rightWallTransform.SetPositionY(leftWallTransform.GetPositionY());

            mCurWallTileIndex++;
            if (mCurWallTileIndex >= mLeftWallSprites.Count)
            {
                mCurWallTileIndex = 0;

                // Same wrap as the background: the parent drops by the whole strip and local
                // positions reset, leaving the tiles where they were on screen.
                tunnelWallOverlay.transform.TranslatePositionY(-(mLeftWallSprites.Count * mWallTileHeight));

                for (int i = 0; i < mLeftWallSprites.Count; i++)
                {
                    float yPos = (mLeftWallSprites.Count - i - 1) * mWallTileHeight;
                    mLeftWallSprites[i].transform.SetLocalPositionY(yPos);
                    mRightWallSprites[i].transform.SetLocalPositionY(yPos);
                }
            }
        }
    }
}

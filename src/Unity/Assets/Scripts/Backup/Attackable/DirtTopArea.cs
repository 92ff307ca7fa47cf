/*
 * Runs the top dirt area: it turns on diggers, spawns item drops, and plays the tutorial pointer
 * and dust effects. Start turns on each digger whose data shows it unlocked with a level above
 * zero and hides the rest; the first-level-purchased event turns on later ones. The highest active
 * digger id is kept for sorting-order updates. Item drops come from a pool on the prefab, and
 * before the game saves on quit or pause, every active drop is collected. A looping finger tween
 * runs until the first layer is destroyed. LayerDestroyed also plays the dust animators, whose
 * parent is hidden again when the first animator finishes.
 */
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections.Generic;

public class DirtTopArea : MonoBehaviour
{
	/// <summary>
	/// Default cap on drop objects when a caller passes -1.
	/// </summary>
	private const int MAX_ITEM_DROPS_AT_ONCE = 5;

	public Digger[] diggers;
	public Hero hero;
	public ItemDrop itemDropPrefab;
	public Transform itemDropsParent;
	public EarthwormManager earthwormManager;
	public GameObject dustAnimatedSpritesParent;
	public List<tk2dSpriteAnimator> dustSpriteAnimators;
	public tk2dSprite fingerPointerSprite;

	private List<ItemDrop> mItemDropTempList;
	/// <summary>
	/// Starts at 0, so UpdateSortingOrders always touches digger 0.
	/// </summary>
	private int mMaxUnlockedDiggerDefId;

	private DG.Tweening.Tween mFingerTween;

	private void Start()
	{
		mItemDropTempList = new List<ItemDrop>();
		// Indexes diggers by defId, so the array must have one slot for each digger def.
		for (int i = 0; i < Singleton<DefDataManager>.Instance.GetDiggerDefs().Count; ++i)
		{
			DefDigger diggerDef = Singleton<DefDataManager>.Instance.GetDiggerDef(i);
			if (diggerDef.diggerData.isUnlocked && diggerDef.diggerData.level > 0)
			{
				HandleDiggerFirstLevelPurchased(diggerDef.defId);
			}
			else
			{
				diggers[diggerDef.defId].gameObject.SetActive(false);
			}
		}

		dustAnimatedSpritesParent.gameObject.SetActive(false);

		// The pointer shows only while this stat reads below 0.9.
		if (Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.NORMAL_GROUND_LAYERS_DESTROYED) < 0.9)
		{
			fingerPointerSprite.gameObject.SetActive(true);
			float curFingerPointerYPos = fingerPointerSprite.transform.localPosition.y;
			// Moves 12 units down over 0.4 seconds and back, looping forever (-1) until
			// LayerDestroyed kills it.
			mFingerTween = fingerPointerSprite.transform.DOLocalMoveY(curFingerPointerYPos - 12.0f, 0.4f).SetLoops(-1, LoopType.Yoyo);
		}
		else
		{
			fingerPointerSprite.gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		DiggerListItem.OnDiggerFirstLevelPurchased += HandleDiggerFirstLevelPurchased;
		PlayerDataManager.OnApplicationQuitBeforeSaving += HandleApplicationQuitBeforeSaving;
		PlayerDataManager.OnApplicationPauseBeforeSaving += HandleApplicationPauseBeforeSaving;
		// Only the first animator's completion hides the parent. LayerDestroyed starts all the
		// animators at frame 0 together.
		dustSpriteAnimators[0].AnimationCompleted += HandleDustAnimationCompleted;
	}

	private void OnDisable()
	{
		DiggerListItem.OnDiggerFirstLevelPurchased -= HandleDiggerFirstLevelPurchased;
		PlayerDataManager.OnApplicationQuitBeforeSaving -= HandleApplicationQuitBeforeSaving;
		PlayerDataManager.OnApplicationPauseBeforeSaving -= HandleApplicationPauseBeforeSaving;
		dustSpriteAnimators[0].AnimationCompleted -= HandleDustAnimationCompleted;
	}

	private void HandleDiggerFirstLevelPurchased(int diggerDefId)
	{
		var digger = diggers[diggerDefId];
		digger.gameObject.SetActive(true);
		digger.Init(diggerDefId);
		if (diggerDefId > mMaxUnlockedDiggerDefId)
		{
			mMaxUnlockedDiggerDefId = diggerDefId;
		}
	}

	private void HandleApplicationQuitBeforeSaving()
	{
		CollectAllItemsImmediately();
	}

	private void HandleApplicationPauseBeforeSaving()
	{
		CollectAllItemsImmediately();
	}

	public void CollectAllItemsImmediately()
	{
		// The temp list is filled by the pool and cleared afterward, so it can be reused. Only
		// drops that are active in the hierarchy get collected.
		List<ItemDrop> curItemDrops = itemDropPrefab.GetSpawned(mItemDropTempList);
		foreach (ItemDrop itemDrop in curItemDrops)
		{
			if (itemDrop.gameObject.activeInHierarchy)
			{
				itemDrop.Collect();
			}
		}

		mItemDropTempList.Clear();
	}

	private void HandleDustAnimationCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		dustAnimatedSpritesParent.gameObject.SetActive(false);
	}

	public void CreateItemDrops(ItemDropType itemDropType, double value, Vector3 spawnPosition, bool sendTowardsCenterOfDirtTopArea, int maxDrops = -1)
	{
		if (maxDrops == -1)
		{
			maxDrops = MAX_ITEM_DROPS_AT_ONCE;
		}

		DefItemDrop def = Singleton<DefDataManager>.Instance.GetItemDropDef((int)itemDropType);
		if (value == 0)
		{
			// Show a single drop with zero value
			ItemDrop dropFx = itemDropPrefab.Spawn(itemDropsParent, spawnPosition);
			dropFx.Init(def, 0, sendTowardsCenterOfDirtTopArea);
		}
		else if (value <= maxDrops || (itemDropType == ItemDropType.DIAMOND && value < 11))
		{
			// Show one drop per value
			for (int i = 0; i < value; ++i)
			{
				ItemDrop dropFx = itemDropPrefab.Spawn(itemDropsParent, spawnPosition);
				dropFx.Init(def, 1, sendTowardsCenterOfDirtTopArea);
			}
		}
		else if (value >= 1e15)
		{
			// Show a fixed number of drops, each with a very large value
			double dropValue = (value / maxDrops);
			for (int i = 0; i < maxDrops; ++i)
			{
				ItemDrop dropFx = itemDropPrefab.Spawn(itemDropsParent, spawnPosition);
				dropFx.Init(def, dropValue, sendTowardsCenterOfDirtTopArea);
			}
		}
		else
		{
			// Show a fixed number of drops with increasing value
			double dropValue = Math.Floor(value / maxDrops);
			// The first remainder drops each get one extra. For example, 23 with a cap of 5 gives
			// a floor of 4 and a remainder of 3, so the drops are 5, 5, 5, 4 and 4, which add up
			// to 23.
			double remainder = value - dropValue * maxDrops;
			for (int i = 0; i < maxDrops; ++i)
			{
				double curValue = dropValue;
				if (i < remainder)
				{
					++curValue;
				}

				ItemDrop dropFx = itemDropPrefab.Spawn(itemDropsParent, spawnPosition);
				dropFx.Init(def, curValue, sendTowardsCenterOfDirtTopArea);
			}
		}
	}

	public void CreateItemDrops(ItemDropType itemDropType, double value = 0, int maxDrops = -1)
	{
		// Spawns at the parent's origin and does not send drops toward the center.
		CreateItemDrops(itemDropType, value, Vector3.zero, false, maxDrops);
	}

	public void SetAllowEarthworms()
	{
		earthwormManager.SetAllowEarthworms();
	}

	public void UpdateSortingOrders()
	{
		hero.UpdateSortingOrder();
		hero.UpdateExtraSpritesSortingOrder();
		// The bound is inclusive, so the digger with the highest unlocked id is updated too.
		for (int i = 0; i <= mMaxUnlockedDiggerDefId; ++i)
		{
			diggers[i].UpdateSortingOrder();
			diggers[i].UpdateExtraSpritesSortingOrder();
		}
	}

	public void LayerDestroyed()
	{
		// The tween is nulled after it is killed, so later layers skip this block.
		if (mFingerTween != null)
		{
			mFingerTween.Kill();
			mFingerTween = null;
			fingerPointerSprite.gameObject.SetActive(false);
		}

		dustAnimatedSpritesParent.gameObject.SetActive(true);
		for (int i = 0; i < dustSpriteAnimators.Count; ++i)
		{
			tk2dSpriteAnimator curAnimator = dustSpriteAnimators[i];
			// Rotate adds to the current rotation, so each layer turns the sprite further from
			// where it ended last time.
			curAnimator.transform.Rotate(0, 0, Helpers.RandomFloatFromRangeInclusive(0f, 360.0f));
			curAnimator.transform.SetScaleUniform(Helpers.RandomFloatFromRangeInclusive(0.8f, 1.2f));
			curAnimator.PlayFromFrame(0);
		}
	}
}

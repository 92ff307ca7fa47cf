/*
 * Moves one pickup from launch to reward. Init sets the sprite, a random launch velocity and a
 * landing height. Update then steps a ballistic arc each frame until the item falls to that
 * height, waits 1.2 s on the ground, and starts a DOMove tween to the HUD element for its type.
 * When the tween completes it calls Collect, which credits the player by type and recycles the
 * object.
 */
using DG.Tweening;
using UnityEngine;

// A dropped coin, diamond, fossil, core sample, ruby or moonstone: it bounces out of the dirt, lies on the ground for a moment,
// then flies to its HUD counter and is added to the player's totals (Collect)
public class ItemDrop : MonoBehaviour
{
	private const float GRAVITY = 1400f;
	private const float MIN_START_VELOCITY_Y = 350f;
	private const float MAX_START_VELOCITY_Y = 550f;
	private const float MAX_START_VELOCITY_X = 160f;
	private const float MAX_GROUND_OFFSET_Y = 40f;
	private const float FLIGHT_TIME_TOWARDS_CENTER_SECONDS = 0.6f;
	private const float SECONDS_ON_GROUND_BEFORE_COLLECT = 1.2f;
	private const float FLY_TO_HUD_SECONDS = 0.5f;

	public tk2dSprite sprite;

	private ItemDropType mItemDropType;
	private double mValue;

	private Vector3 mVelocity;
	private float mGroundY;
	private bool mLanded;
	private float mTimeOnGroundS;
	private bool mFlyingToHud;
	private bool mCollected;
	private Tween mFlyTween;

	/// <summary>
	/// Clears every flag, so an instance can be set up again after Collect. The launch point is
	/// transform.localPosition, so place the object before calling this.
	/// </summary>
	public void Init(DefItemDrop itemDropDef, double value, bool sendTowardsCenterOfDirtTopArea)
	{
		mItemDropType = (ItemDropType)itemDropDef.defId;
		mValue = value;

		mLanded = false;
		mTimeOnGroundS = 0f;
		mFlyingToHud = false;
		mCollected = false;

		sprite.SetSprite(itemDropDef.spriteNameUiSpriteCollection);

		Vector3 startPosition = transform.localPosition;
		float velocityY = Helpers.RandomFloatFromRangeInclusive(MIN_START_VELOCITY_Y, MAX_START_VELOCITY_Y);
		float velocityX;
		if (sendTowardsCenterOfDirtTopArea)
		{
			// Aims x at the parent's origin. From x = 120 the base speed is -120 / 0.6 = -200 per
			// second, plus a random ±40, giving -240 to -160. With vertical speeds of 350 to 550
			// and gravity 1400, the item is back at launch height after 0.5 to 0.79 s, so it lands
			// near the middle.
			velocityX = -startPosition.x / FLIGHT_TIME_TOWARDS_CENTER_SECONDS + Helpers.RandomFloatFromRangeInclusive(-MAX_START_VELOCITY_X, MAX_START_VELOCITY_X) * 0.25f;
		}
		else
		{
			velocityX = Helpers.RandomFloatFromRangeInclusive(-MAX_START_VELOCITY_X, MAX_START_VELOCITY_X);
		}

		mVelocity = new Vector3(velocityX, velocityY, 0f);
		mGroundY = startPosition.y - Helpers.RandomFloatFromRangeInclusive(0f, MAX_GROUND_OFFSET_Y);
	}

	private void Update()
	{
		// Once the tween owns the position, or after Collect, the arc code must not move the item.
		if (mCollected || mFlyingToHud)
		{
			return;
		}

		if (!mLanded)
		{
			mVelocity.y -= GRAVITY * Time.deltaTime;

			Vector3 position = transform.localPosition;
			position.x += mVelocity.x * Time.deltaTime;
			position.y += mVelocity.y * Time.deltaTime;

			// Landing is tested only while falling. With a ground offset of 0, the launch point
			// already lies on mGroundY, and without this test the item would stop in its first
			// frame.
			if (mVelocity.y < 0f && position.y <= mGroundY)
			{
				position.y = mGroundY;
				mLanded = true;
			}

			transform.localPosition = position;
		}
		else
		{
			mTimeOnGroundS += Time.deltaTime;

			if (mTimeOnGroundS >= SECONDS_ON_GROUND_BEFORE_COLLECT)
			{
				FlyToHud();
			}
		}
	}

	private void FlyToHud()
	{
		mFlyingToHud = true;

		// Keeping the world position means the reparent causes no jump, and DOMove then works in
		// world space.
		transform.SetParent(Singleton<ClickGame>.Instance.itemDropsTweeningParent.transform, true);

		Vector3 target = hudTarget.position;
		mFlyTween = transform.DOMove(new Vector3(target.x, target.y, transform.position.z), FLY_TO_HUD_SECONDS).SetEase(Ease.InQuad).OnComplete(Collect);
	}

	private Transform hudTarget
	{
		get
		{
			GameHud gameHud = Singleton<ClickGame>.Instance.gameHud;

			switch (mItemDropType)
			{
				case ItemDropType.DIAMOND:
					return gameHud.diamondIcon.transform;
				case ItemDropType.PENDING_FOSSIL:
				case ItemDropType.ACTIVE_FOSSIL:
					return gameHud.fossilIcon.transform;
				case ItemDropType.CORE_SAMPLE:
					return gameHud.coreSamplesIcon.transform;
				case ItemDropType.RUBY:
					return gameHud.bossesButton.transform;
				case ItemDropType.MOONSTONE:
					return gameHud.lunarStoreButton.transform;
				// COIN and any type not listed here end at the money counter.
				default:
					return gameHud.moneyIcon.transform;
			}
		}
	}

	public void Collect()
	{
		if (mCollected)
		{
			return;
		}

		mCollected = true;

		// Handles a Collect call made before the flight ends, so the tween stops moving this
		// object once it is recycled.
		if (mFlyTween != null)
		{
			mFlyTween.Kill();
			mFlyTween = null;
		}

		PlayerDataManager playerDataManager = Singleton<PlayerDataManager>.Instance;

		// Diamonds, core samples, rubies and moonstones are truncated to int, so 2.9 gives 2. A
		// type not listed awards nothing but is still recycled.
		switch (mItemDropType)
		{
			case ItemDropType.COIN:
				playerDataManager.AwardMoney(mValue);

				ClickGame clickGame = Singleton<ClickGame>.Instance;
				MoneyNumber moneyNumber = clickGame.moneyNumberPrefab.Spawn<MoneyNumber>(clickGame.numberLabelsParent);
				moneyNumber.Init(mValue, transform.position.x, transform.position.y);
				break;
			case ItemDropType.DIAMOND:
				playerDataManager.AwardDiamonds((int)mValue);
				break;
			case ItemDropType.PENDING_FOSSIL:
				playerDataManager.AwardPendingPrestigeFossils(mValue);
				break;
			case ItemDropType.ACTIVE_FOSSIL:
				playerDataManager.AwardFossils(mValue);
				break;
			case ItemDropType.CORE_SAMPLE:
				playerDataManager.AwardCoreSamples((int)mValue);
				break;
			case ItemDropType.RUBY:
				playerDataManager.AwardRubies((int)mValue);
				break;
			case ItemDropType.MOONSTONE:
				playerDataManager.AwardMoonstones((int)mValue);
				break;
		}

		this.Recycle();
	}
}

/*
 * Plays a full-screen scene in which the prospector, unlocked digger and unlocked planet sprites
 * spiral into a central black hole, followed by an expanding white circle. Awake sizes the dark
 * background, centres the rotating pivot, records each sprite's starting color by GameObject name,
 * and computes the smallest and largest number of sprites that can take part. StartAnimation picks
 * and resets the sprites, starts an endless spin of the pivot plus an ambient sound, and builds
 * one DOTween sequence. Each sprite's entry is staggered, with a shorter gap when more sprites
 * take part. When the sequence ends, SequenceFinishedCB stops the spin and either calls the
 * caller's callback or deactivates the object.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class BigBangAnimation : MonoBehaviour {
	/// <summary>
	/// Shared z depth for the background, black hole, white circle and every animated sprite.
	/// </summary>
	private const float Z_POSITION = -9.5f;
	/// <summary>
	/// Bounds for the gap between sprite entries; more sprites give a gap nearer the minimum.
	/// </summary>
	private const float MIN_SECONDS_BETWEEN_CHILD_TWEENS = 0.2f;
	private const float MAX_SECONDS_BETWEEN_CHILD_TWEENS = 0.45f;
	
	public tk2dSlicedSprite darknessBg;
	public tk2dBaseSprite blackHoleSprite;
	public GameObject rotationCenterGameObject;
	public int spritesToSuckStartSortingOrder;
	public List<tk2dBaseSprite> initialSpritesToSuckIntoBlackHole;
	public List<tk2dBaseSprite> diggerSpritesToSuckIntoBlackHole;
	public List<tk2dBaseSprite> planetSpritesToSuckIntoBlackHole;
	public tk2dBaseSprite whiteCircleSprite;
	public Color spriteFadeToColor;
	public tk2dSprite prospectorSprite;

	/// <summary>
	/// Dictionary.Add throws on repeated names, so sprite names must be unique across all three
	/// lists.
	/// </summary>
	private Dictionary<string, Color> mOriginalSpriteColorsBySpriteGameObjectName;
	private List<tk2dBaseSprite> mSpritesToSuckIntoBlackHole;
	private Tweener mCenterRotationTween;
	/// <summary>
	/// The minimum counts the initial and planet lists, the maximum counts all three, and these
	/// bound the lerp in StartAnimation.
	/// </summary>
	private int mMinNumChildren;
	private int mMaxNumChildren;
	private Action mOnCompleteCB;
	private PlaySoundResult mBigBangAmbientSoundResult;

	private void Awake() {
		// The background is 4 units larger than the screen and shifted by 2, so it overlaps every
		// edge by 2 units.
		darknessBg.dimensions = new Vector2(Helpers.ScreenExtentsWidth + 4f, Helpers.ScreenExtentsHeight + 4f);
		darknessBg.transform.localPosition = new Vector3(-2f, -2f, Z_POSITION);
		rotationCenterGameObject.transform.localPosition = new Vector3(Helpers.ScreenExtentsWidth / 2f, Helpers.ScreenExtentsHeight / 2f);

		mOriginalSpriteColorsBySpriteGameObjectName = new Dictionary<string, Color>();
		for (int i = 0; i < initialSpritesToSuckIntoBlackHole.Count; i++) {
			mOriginalSpriteColorsBySpriteGameObjectName.Add(initialSpritesToSuckIntoBlackHole[i].name, initialSpritesToSuckIntoBlackHole[i].color);
		}
		for (int i = 0; i < diggerSpritesToSuckIntoBlackHole.Count; i++) {
			mOriginalSpriteColorsBySpriteGameObjectName.Add(diggerSpritesToSuckIntoBlackHole[i].name, diggerSpritesToSuckIntoBlackHole[i].color);
		}
		for (int i = 0; i < planetSpritesToSuckIntoBlackHole.Count; i++) {
			mOriginalSpriteColorsBySpriteGameObjectName.Add(planetSpritesToSuckIntoBlackHole[i].name, planetSpritesToSuckIntoBlackHole[i].color);
		}

		mSpritesToSuckIntoBlackHole = new List<tk2dBaseSprite>();
		mMinNumChildren = 0;
		mMinNumChildren += initialSpritesToSuckIntoBlackHole.Count;
		mMinNumChildren += planetSpritesToSuckIntoBlackHole.Count;
		mMaxNumChildren = 0;
		mMaxNumChildren += initialSpritesToSuckIntoBlackHole.Count;
		mMaxNumChildren += diggerSpritesToSuckIntoBlackHole.Count;
		mMaxNumChildren += planetSpritesToSuckIntoBlackHole.Count;
	}

	/// <summary>
	/// Without a callback the object deactivates itself when the sequence ends.
	/// </summary>
	public void StartAnimation(Action onCompleteCB = null) {
		mOnCompleteCB = onCompleteCB;
		
		// Set prospector based on planet
		if (Singleton<PlayerDataManager>.Instance.activePlanetDef.defId == (int) PlanetDefType.MOON &&
		    Singleton<PlayerDataManager>.Instance.lunarPackPurchased) {
			prospectorSprite.SetSprite("big_bang_prospector_spacesuit");
		}
		else {
			prospectorSprite.SetSprite("big_bang_prospector");
		}
		
		blackHoleSprite.transform.localPosition = new Vector3(0f, 0f, Z_POSITION);
		whiteCircleSprite.transform.localPosition = new Vector3(Helpers.ScreenExtentsWidth / 2f, Helpers.ScreenExtentsHeight / 2f, Z_POSITION);
		// Kept at scale 0 and inactive until the explosion callback late in the sequence.
		whiteCircleSprite.transform.SetScaleUniform(0f);
		whiteCircleSprite.gameObject.SetActive(false);

		mSpritesToSuckIntoBlackHole.Clear();
		for (int i = 0; i < initialSpritesToSuckIntoBlackHole.Count; i++) {
			mSpritesToSuckIntoBlackHole.Add(initialSpritesToSuckIntoBlackHole[i]);
		}
		int highestUnlockedDiggerDefId = this.highestUnlockedDiggerDefId;
		for (int i = 0; i < diggerSpritesToSuckIntoBlackHole.Count; i++) {
			// Digger sprite i is shown when its index is at most the highest unlocked digger def
			// id; with -1 none are shown.
			if (i <= highestUnlockedDiggerDefId) {
				diggerSpritesToSuckIntoBlackHole[i].gameObject.SetActive(true);
				mSpritesToSuckIntoBlackHole.Add(diggerSpritesToSuckIntoBlackHole[i]);
			}
			else {
				diggerSpritesToSuckIntoBlackHole[i].gameObject.SetActive(false);
			}
		}
		for (int i = 0; i < planetSpritesToSuckIntoBlackHole.Count; i++) {
			// Planet sprite i is tied to planet data index i.
			if (Singleton<PlayerDataManager>.Instance.GetPlanetData(i).isUnlocked) {
				planetSpritesToSuckIntoBlackHole[i].gameObject.SetActive(true);
				mSpritesToSuckIntoBlackHole.Add(planetSpritesToSuckIntoBlackHole[i]);
			}
			else {
				planetSpritesToSuckIntoBlackHole[i].gameObject.SetActive(false);
			}
		}

		// Disable all the children to suck in so they can come in sequence.
		for (int i = 0; i < mSpritesToSuckIntoBlackHole.Count; i++) {
			var sprite = mSpritesToSuckIntoBlackHole[i];
			sprite.gameObject.SetActive(false);
			// Parked off to the right at scale 3 and recolored from the Awake snapshot, because an
			// earlier run faded it; later sprites get higher sorting orders and draw on top.
			sprite.transform.localPosition = new Vector3(150f, 0f, Z_POSITION);
			sprite.transform.SetScaleUniform(3f);
			sprite.SortingOrder = spritesToSuckStartSortingOrder + i;
			sprite.color = mOriginalSpriteColorsBySpriteGameObjectName[sprite.name];
		}

		// Turns the pivot by -359 degrees every 2.5 seconds, looping with no end until
		// SequenceFinishedCB kills it.
		mCenterRotationTween = rotationCenterGameObject.transform.DORotate(new Vector3(0f, 0f, -359f), 2.5f, RotateMode.FastBeyond360)
			.SetLoops(-1, LoopType.Incremental)
			.SetEase(Ease.Linear);

		mBigBangAmbientSoundResult = SoundEffect.PlayAndReturnSoundResult("big_bang_ambient");
		
		Sequence seq = DOTween.Sequence();
		// Mathf.Lerp clamps its factor to 0 to 1; for example minimum 5, maximum 10 and 7 sprites
		// give 0.45 - 0.25 × 0.4 = 0.35 seconds.
		float timeBetweenChildTweens = Mathf.Lerp(MAX_SECONDS_BETWEEN_CHILD_TWEENS,
			MIN_SECONDS_BETWEEN_CHILD_TWEENS, (mSpritesToSuckIntoBlackHole.Count - mMinNumChildren) /
			(float)(mMaxNumChildren - mMinNumChildren));
		float tweenDuration = 3f;
		float numSpins = 3f;
		float firstTweenDelay = 0.01f;
		for (int i = 0; i < mSpritesToSuckIntoBlackHole.Count; i++) {
			var tempSprite = mSpritesToSuckIntoBlackHole[i];
			seq.InsertCallback(timeBetweenChildTweens * i, () => {
				// Each sprite appears on a radius-150 circle at the pivot's current angle, so
				// entry points rotate over time.
				tempSprite.transform.localPosition = GetPositionOnCircle(new Vector3(0f, 0f, Z_POSITION), 150f,
					rotationCenterGameObject.transform.eulerAngles.z);
				tempSprite.gameObject.SetActive(true);
			});
			// Each sprite moves to the centre over 3 seconds while spinning three full turns and
			// shrinking to 0.1.
			seq.Insert(timeBetweenChildTweens * i + firstTweenDelay, tempSprite.transform.DOLocalMove(new Vector3(0f, 0f, Z_POSITION), tweenDuration).SetEase(Ease.InQuad));
			seq.Insert(timeBetweenChildTweens * i + firstTweenDelay, tempSprite.transform.DORotate(new Vector3(0f, 0f, -360f * numSpins), tweenDuration, RotateMode.FastBeyond360).SetEase(Ease.Linear));
			seq.Insert(timeBetweenChildTweens * i + firstTweenDelay, tempSprite.transform.DOScale(0.1f, tweenDuration).SetEase(Ease.Linear));
			// The fade starts at 85 percent of the move, 2.55 seconds in, and lasts 0.45 seconds,
			// so it ends with the move.
			seq.Insert(timeBetweenChildTweens * i + tweenDuration * 0.85f + firstTweenDelay, DOTween.To(() => tempSprite.color, x => tempSprite.color = x, spriteFadeToColor, tweenDuration * 0.15f));
		}
		// Appended callbacks run only after every inserted tween, meaning after the last sprite's
		// 3-second move.
		seq.AppendCallback(() => {
			whiteCircleSprite.gameObject.SetActive(true);
			SoundEffect.Play("big_bang_explosion");
		});
		seq.AppendCallback(() => {
			// The ambient sound's result and its acting variation are checked before stopping it.
			if (mBigBangAmbientSoundResult != null && mBigBangAmbientSoundResult.ActingVariation != null) {
				mBigBangAmbientSoundResult.ActingVariation.Stop();
			}
		});
		// The circle grows to 50 times its size over 1.75 seconds before the finishing callback.
		seq.Append(whiteCircleSprite.transform.DOScale(50f, 1.75f).SetEase(Ease.OutQuad));
		seq.AppendCallback(SequenceFinishedCB);
	}

	private void SequenceFinishedCB() {
		mCenterRotationTween.Kill();
		mCenterRotationTween = null;
		// The callback is cleared after one call, so a later run needs a new one.
		if (mOnCompleteCB == null) {
			gameObject.SetActive(false);
		}
		else {
			mOnCompleteCB();
			mOnCompleteCB = null;
		}
	}

	/// <summary>
	/// Zero degrees gives the point straight above the centre and 90 gives the point to its right,
	/// so angles increase clockwise.
	/// </summary>
	private Vector3 GetPositionOnCircle(Vector3 center, float radius, float degreesOffset) {
		return new Vector3(
			center.x + radius * Mathf.Sin(degreesOffset * Mathf.Deg2Rad),
			center.y + radius * Mathf.Cos(degreesOffset * Mathf.Deg2Rad),
			center.z
		);
	}

	/// <summary>
	/// Highest def id among diggers that are unlocked with level above 0, or -1 when none qualify.
	/// </summary>
	private int highestUnlockedDiggerDefId {
		get {
			int lastDefId = -1;
			var allDiggerDefs = Singleton<DefDataManager>.Instance.GetDiggerDefs();
			for (int i = 0; i < allDiggerDefs.Count; i++) {
				var defDigger = allDiggerDefs[i];
				var dataDigger = defDigger.diggerData;
				if (dataDigger.isUnlocked && dataDigger.level > 0 && defDigger.defId > lastDefId) {
					lastDefId = defDigger.defId;
				}
			}
			return lastDefId;
		}
	}
}

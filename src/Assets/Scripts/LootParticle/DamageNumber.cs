/*
 * Floating damage label taken from a pool. Init places it, picks colour and font size by the
 * critical flag, resets alpha and picks a random launch velocity. Update then moves it along a
 * falling arc. OnEnable starts or restarts one reusable fade tween, and when that tween completes
 * it calls Recycle on this object.
 */
using UnityEngine;
using DG.Tweening;

public class DamageNumber : MonoBehaviour {

	public TMPro.TextMeshPro label;
	public Color labelColorNormal;
	public Color labelColorCritical;

	private const float GRAVITY = 800.0f;
	private const float START_VELOCITY_X = 100.0f;
	private const float MIN_START_VELOCITY_Y = 200.0f;
	private const float MAX_START_VELOCITY_Y = 300.0f;
	private const float LIFE_TIME_SECONDS = 1.4f;
	private const float DURATION_REMAINING_START_FADE_SECONDS = 1.0f;

	private const float FONT_SIZE_NORMAL = 15.0f;
	private const float FONT_SIZE_CRITICAL = 22.0f;
	
	private float mVelocityX;
	private float mVelocityY;
	
	private Tween mAlphaTween;

	void OnEnable()
	{
		if(mAlphaTween == null)
		{
			// The tween is built only once, with auto-kill off so it can be restarted on reuse. It
			// waits 1.4 - 1.0 = 0.4s, fades over 1.0s, then calls Finished.
			mAlphaTween = label.DOFade(0.0f, DURATION_REMAINING_START_FADE_SECONDS).SetDelay(LIFE_TIME_SECONDS - DURATION_REMAINING_START_FADE_SECONDS).SetEase(Ease.OutQuad).SetAutoKill(false).OnComplete(Finished);
		}
		else
		{
			mAlphaTween.Restart();
		}
	}

	public void Init(double value, float xPos, float yPos, bool isCritical = false)
	{
		transform.SetLocalPositionXY(xPos, yPos);
		if(isCritical)
		{
			label.color = labelColorCritical;
			label.fontSize = FONT_SIZE_CRITICAL;
		}
		else
		{
			label.color = labelColorNormal;
			label.fontSize = FONT_SIZE_NORMAL;
		}
		label.text = value.SpecialFormat();
		// The last fade left alpha at 0.
		label.alpha = 1.0f;
		// Horizontal speed falls in [-100, 100] and vertical speed in [200, 300], upward.
		mVelocityX = Helpers.RandomFloatFromRangeInclusive(-START_VELOCITY_X, START_VELOCITY_X);
		mVelocityY = Helpers.RandomFloatFromRangeInclusive(MIN_START_VELOCITY_Y, MAX_START_VELOCITY_Y);
	}

	void Update () 
	{
		// With a start speed of 250 and gravity of 800, the label peaks after about 0.31s.
		mVelocityY -= Time.deltaTime * GRAVITY;
		transform.TranslateLocalPositionXY(mVelocityX * Time.deltaTime, mVelocityY * Time.deltaTime);
	}

	private void Finished()
	{
		this.Recycle<DamageNumber>();
	}

	void OnDestroy()
	{
		if (mAlphaTween != null)
		{
			mAlphaTween.Kill();
			mAlphaTween = null;
		}
	}
}

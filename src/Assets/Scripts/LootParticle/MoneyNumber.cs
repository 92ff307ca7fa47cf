/*
 * Floating "+money" label taken from a pool. Init sets the text and resets alpha and speed. Update
 * lifts the label, slowing each frame, and then holds it still. OnEnable starts or restarts one
 * reusable fade tween: 0.3s delay, 1.1s fade, then Recycle.
 */
using UnityEngine;
using DG.Tweening;

public class MoneyNumber : MonoBehaviour 
{
	public TMPro.TextMeshPro label;

	private const float GRAVITY = 300;
	private const float START_VELOCITY_Y = 200;
	private const float LIFE_TIME_SECONDS = 1.4f;
	private const float DURATION_REMAINING_START_FADE_SECONDS = 1.1f;

	private float mVelocityY;
	
	private Tween mAlphaTween;

	void OnEnable()
	{
		if(mAlphaTween == null)
		{
			mAlphaTween = label.DOFade(0.0f, DURATION_REMAINING_START_FADE_SECONDS).SetDelay(LIFE_TIME_SECONDS - DURATION_REMAINING_START_FADE_SECONDS).SetEase(Ease.OutQuad).SetAutoKill(false).OnComplete(Finished);
		}
		else
		{
			mAlphaTween.Restart();
		}
	}
	
	public void Init(double value, float xPos, float yPos)
	{
		transform.SetLocalPositionXY(xPos, yPos);
        label.text = "+" + value.SpecialFormat();
        label.alpha = 1.0f;
		mVelocityY = START_VELOCITY_Y;
	}

	void Update () 
	{
		mVelocityY -= Time.deltaTime * GRAVITY;
		// At 200 slowed by 300 per second, speed reaches 0 after about 0.67s. The clamp makes the
		// label hover there instead of falling.
		if(mVelocityY < 0)
		{
			mVelocityY = 0;
		}
		transform.TranslateLocalPositionY(mVelocityY * Time.deltaTime);
	}

	private void Finished()
	{
		this.Recycle<MoneyNumber>();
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

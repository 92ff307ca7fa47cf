/*
 * Spins the assigned highlight sprite endlessly: a linear 1.4-second turn to -359 degrees around
 * Z, looping forever.
 */
using UnityEngine;
using DG.Tweening;

public class AnimatedButtonHighlightSprite : MonoBehaviour
{
	public tk2dSprite highlightSprite;
	
	private void Start()
	{
		// Rotate it constantly
		highlightSprite.transform.DORotate(new Vector3(0, 0, -359), duration: 1.4f, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
	}
}

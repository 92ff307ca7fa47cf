using UnityEngine;

// A horizontal bar whose fill sprite is clipped to the amount shown (0 = empty, 1 = full)
public class ProgressBarSimple : MonoBehaviour
{
	public tk2dClippedSprite fillSprite;

	public void SetAmount(float amount)
	{
		fillSprite.clipTopRight = new Vector2(Mathf.Clamp(amount, 0f, 1f), 1f);
	}
}

/*
 * Full-screen darkening used before a prestige. Start sizes the sprite to cover the screen and
 * hides it. FadeOut shows it clear, tweens it to black over 0.5s, then runs the caller's callback.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class PrestigeDarknessOverlay : MonoBehaviour
{
    public tk2dSlicedSprite darknessOverlaySprite;

    Color mClearColor = Color.clear;
    Color mFadeToColor = Color.black;

    void Start()
    {
        InitDarknessOverlay();
    }

    void InitDarknessOverlay()
    {
        // Both sizes add 4 and the position shifts by -2, so the overlay overhangs every screen
        // edge by 2 units. The z of -8 sets its depth.
        darknessOverlaySprite.dimensions = new Vector2(Helpers.ScreenExtentsWidth + 4, Helpers.ScreenExtentsHeight + 4);
        darknessOverlaySprite.transform.localPosition = new Vector3(-2, -2, -8);
        darknessOverlaySprite.gameObject.SetActive(false);
    }

    public void FadeOut(Action onFadeComplete)
    {
        darknessOverlaySprite.gameObject.SetActive(true);
        darknessOverlaySprite.color = mClearColor;
        // The getter and setter lambdas let DOTween animate the sprite's colour property directly.
        DOTween.To(() => darknessOverlaySprite.color , x => darknessOverlaySprite.color = x, mFadeToColor, 0.5f).OnComplete(() => onFadeComplete());
    }
}

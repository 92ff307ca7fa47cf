/*
 * A loading overlay that survives scene loads, with a dark backdrop sized to cover the screen and
 * a centered sprite picked for each scene.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	public tk2dSlicedSprite darknessOverlaySprite;
	public tk2dSprite loadingSprite;

    void Awake()
    {
        DontDestroyOnLoad(this);

		// Padded by 4 and shifted by -2 so the overlay overhangs each screen edge by 2.
		darknessOverlaySprite.dimensions = new Vector2(Helpers.ScreenExtentsWidth + 4, Helpers.ScreenExtentsHeight + 4);
		darknessOverlaySprite.transform.SetLocalPositionXY(-2f, -2f);
	}

	public void SetLoadingSprite(string sceneName)
	{
		loadingSprite.SetSprite(string.Format("loading_{0}", sceneName.ToLower()));
		loadingSprite.transform.SetLocalPositionXY(Helpers.ScreenCenterX, Helpers.ScreenCenterY);
	}
}

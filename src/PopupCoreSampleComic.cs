/*
 * Plays a two-panel comic and then lets a click anywhere close it. SetData loads the panel
 * textures for the current texture quality and creates an invisible full-screen click shield.
 * After a delay it slides panel 1 in from the left and panel 2 in from the right, reveals the info
 * object, and only at the end of that tween sequence allows closing. A click then runs the
 * optional close callback and dismisses the popup. OnDestroy destroys the shield and unhooks it.
 */
using DG.Tweening;
using UnityEngine;

public class PopupCoreSampleComic : PopupBase {
	#region Inspector Variables ·······················
	public tk2dSpriteFromTexture comicSprite1;
	public tk2dSpriteFromTexture comicSprite2;
	public GameObject coreSampleInfoGameObject;
	#endregion
	
	#region Member Variables ···························
	/// <summary>
	/// Run from ClickShieldClicked just before the popup is dismissed, if set.
	/// </summary>
	private System.Action mOnComicClosedCB;
	private tk2dSlicedSprite mClickShield;
	private tk2dUIItem mClickShieldUiItem;
	/// <summary>
	/// Set only by the final callback of the tween sequence, so clicks during the animation are
	/// ignored.
	/// </summary>
	private bool mAllowClickToClose;
	#endregion

	#region MonoBehaviour Functions ·····················
	override protected void OnDestroy()
	{
		base.OnDestroy();
		
		mOnComicClosedCB = null;
		
		// The shield is instantiated as its own object, not a child of the popup, so it must be
		// destroyed here.
		if (mClickShield != null) {
			Destroy(mClickShield.gameObject);
		}
		
		if (mClickShieldUiItem != null) {
			mClickShieldUiItem.OnClick -= ClickShieldClicked;
		}
	}
	#endregion
	
	public override void SetData( IGuiData thePopupData ) {
		base.SetData(thePopupData);

		coreSampleInfoGameObject.SetActive(false);

		// Pixels per meter is set to the texture quality so the world size stays the same
		// whichever texture set loads.
		comicSprite1.spriteCollectionSize.pixelsPerMeter = Constants.TEXTURE_QUALITY;
		comicSprite2.spriteCollectionSize.pixelsPerMeter = Constants.TEXTURE_QUALITY;

		Texture comicTexture1 = Resources.Load(string.Format("{0}x/comic_coresample_1", Constants.TEXTURE_QUALITY)) as Texture;
		Texture comicTexture2 = Resources.Load(string.Format("{0}x/comic_coresample_2", Constants.TEXTURE_QUALITY)) as Texture;

		comicSprite1.texture = comicTexture1;
		comicSprite2.texture = comicTexture2;

		// Rebuilds the sprites after their textures are swapped.
		comicSprite1.ForceBuild();
		comicSprite2.ForceBuild();

		CreateClickShield();
		mClickShieldUiItem.OnClick += ClickShieldClicked;

		MonoExtensions.CallActionDelayed(this, ()=>
			{
				const float buffer = 175;

				coreSampleInfoGameObject.transform.SetPositionXY(Helpers.ScreenExtentsWidth / 2f, Helpers.ScreenExtentsHeight - buffer - 150);
				
				// Width in world units is the texture's pixel width divided by the texture
				// quality.
				float comicSprite1Width = comicSprite1.texture.width / Constants.TEXTURE_QUALITY;
				float comicSprite2Width = comicSprite2.texture.width / Constants.TEXTURE_QUALITY;
				
				// Both panels start just off screen: panel 1's right edge at x 0, and panel 2's
				// left edge at the screen width.
				comicSprite1.transform.SetPositionXY(-(comicSprite1Width / 2f), Helpers.ScreenExtentsHeight - buffer);
				comicSprite2.transform.SetPositionXY(Helpers.ScreenExtentsWidth + comicSprite2Width / 2f, Helpers.ScreenExtentsHeight - buffer);
				
				Sequence mainSequence = DOTween.Sequence();
				float swipeDurationS = .8f;
				
				// Each panel ends 4 units in from its screen edge. The timeline is 0.8 s slide, 1
				// s wait, 0.8 s slide, 1 s wait, info shown, 1 s wait, then closing is allowed,
				// about 4.6 s in total.
				mainSequence.Append(comicSprite1.transform.DOMoveX(comicSprite1Width / 2f + 4, swipeDurationS).SetEase(Ease.OutBack));
				mainSequence.AppendInterval(1f);
				mainSequence.Append(comicSprite2.transform.DOMoveX(Helpers.ScreenExtentsWidth - (comicSprite2Width / 2f) - 4, swipeDurationS).SetEase(Ease.OutBack));
				mainSequence.AppendInterval(1f);
				mainSequence.AppendCallback(()=>
				                            {
					coreSampleInfoGameObject.SetActive(true);
				});
				mainSequence.AppendInterval(1f);

				mainSequence.AppendCallback(ComicSequenceCompleteCB);
			});
	}

	private void ComicSequenceCompleteCB() {
		mAllowClickToClose = true;
	}

	#region Listeners ··································
	private void ClickShieldClicked() {
		if (!mAllowClickToClose) {
			return;
		}

		if (mOnComicClosedCB != null) {
			mOnComicClosedCB();
		}

		PopupManager.Instance.DismissPopup();
	}
	#endregion
	
	private void CreateClickShield() {
		GameObject clickShieldPrefab = Resources.Load("PopupDarknessOverlay") as GameObject;
		GameObject clickShieldGameObject = Instantiate(clickShieldPrefab);
		mClickShield = clickShieldGameObject.GetComponent<tk2dSlicedSprite>();
		// The shield is 4 units larger than the screen and offset by -2, so it overlaps every edge
		// by 2. Its clear colour keeps it invisible while it still takes clicks.
		mClickShield.dimensions = new Vector2(Helpers.ScreenExtentsWidth + 4, Helpers.ScreenExtentsHeight + 4);
		mClickShield.SortingOrder = 10;
		mClickShield.color = Color.clear;
		mClickShield.transform.position = new Vector3(-2, -2, -7);
		mClickShieldUiItem = mClickShield.GetComponent<tk2dUIItem>();
	}
}

using DG.Tweening;
using UnityEngine;

/// <summary>
/// ModalDialogManager - handles borrowing a camera from the game, and controlling dialog boxes that need to be
/// in the way of input (input blocking, darkness). To use, call ShowDialog with a friendlyName for the type of dialog to show,
/// and any options that the dialog cares about, eg text, title, etc
/// </summary>
public class ModalDialogManager : PersistentSingleton<ModalDialogManager>
{
	#region constants
	const float TWEEN_TIME_SECONDS = 0.3f;
	/// <summary>
	/// The overlay at -9.5 sits behind dialogs at -10 and in front of callouts (-6) and the callout
	/// click shield (-5).
	/// </summary>
	const float DIALOG_DARKNESS_OVERLAY_Z_POSITION = -9.5f;
	const float DIALOG_Z_POSITION = -10f; // give explicit dialog z positions, on the way in and on the way out, so that they *always* display
	const Ease TRANSITION_EASE_TYPE = Ease.OutCubic;
	const UiTransitionType DEFAULT_TRANSITION_TYPE = UiTransitionType.Grow;
	/// <summary>
	/// While this is false, every outro resolves to None and dialogs are destroyed immediately.
	/// </summary>
	const bool USE_OUTRO_TRANSITIONS = false;
	#endregion
	
	
	#region properties/variables
	tk2dCamera mCamera;
	tk2dSlicedSprite mDarknessOverlay;
	DialogBase mDialogComponent = null; // the active dialog
	string mActiveDialogFriendlyName; // to save us from having to getType and get name - done during ShowDialog parse instead
	#endregion
	

	public override void Awake()
	{
		base.Awake();
		LocateObjects();
		CreateDarknessOverlay();
	}


	// haven't needed to creat this overlay first, so there's no need to care about orientation, etc (instead of polling Helpers.CanvasIsPortrait, etc) if we do scale the sprite up
	void CreateDarknessOverlay()
	{
		object dialogDarknessOverlayAsset = Resources.Load ( "DialogDarknessOverlay" );
		GameObject darknessOverlay = GameObject.Instantiate (dialogDarknessOverlayAsset as GameObject);
		GameObject.DontDestroyOnLoad (darknessOverlay);
		darknessOverlay.transform.SetParent (transform);
		
		// for effective use of the dialog overlay,  the overlay needs to be the width of out usable screen size to debug this, for some reason we have to do 
		// the calculation in the inverse direction here - set the dimensions, then back calculate how many pixels each unit is (instead of an getMinBounds().x like I tried to do originally)
		mDarknessOverlay = darknessOverlay.GetComponent<tk2dSlicedSprite>();
		
		// stands for Width(Height)  SCREEN_EXTENT - not to be confused with the DEVICE screen height (which is more like 640)
		mDarknessOverlay.dimensions = new Vector2 (Helpers.ScreenExtentsWidth + 4, Helpers.ScreenExtentsHeight + 4);
		mDarknessOverlay.SortingOrder = -5; // put the dialog instance on top of any other instances - although in practice there should only ever be one dialog, so this is kind of irrelevant
		// The (-2, -2) offset with +4 dimensions overhangs each screen edge by 2 units.
		mDarknessOverlay.transform.localPosition = new Vector3 (-2, -2, DIALOG_DARKNESS_OVERLAY_Z_POSITION);
		mDarknessOverlay.gameObject.SetActive (false);
	}
	
	
	// this can be overriden by children of this class - searched in the Awake function
	protected virtual void LocateObjects()
	{
		mCamera = tk2dCamera.Instance;
	
		// ensure tk2dCamera prefab is in the scene
		if (mCamera == null) // "== null" is deliberate - it forces the inspection at runtime
		{
			Debug.LogError ("{0} -> tk2dCamera was not found in the scene, please create one", GetType().Name);
		}
	}

	
	// passing a friendly name like "Gift Dialog" or "Gift Confirm Dialog" or "Mailbox Dialog" allows us to A) find the prefab of this dialog, and B) check if the dialog being asked for,
	// if already up (eg being asked for in a buggy way to be shown more than once) is the same as being asked to be shown a second time
	public T ShowDialog<T>(string friendlyName, DialogDataBase dialogData, bool showDarknessOverlay = false, float darknessOverlayAlpha = 0.7f, float yOffset = 0) where T : DialogBase
	{
		// create dialog given a name, then location the "StoreDialog" script component, set the text data, or popups / fonts / etc
		T dialog = GuiBase.Create <T>(dialogData);
		
		// pass in the color changes, since we might want to overlay a 10% black, or 95% white, who knows!
		if (showDarknessOverlay)
		{
			// we assume that it's already black, if they're left the color alone, this class shouldn't be in the game to begin with, so we can reasonably do this
			mDarknessOverlay.color = new Color (mDarknessOverlay.color.r, mDarknessOverlay.color.g, mDarknessOverlay.color.b, darknessOverlayAlpha);
			// Alpha is written before activation. Grow intros then reset it to 0 and fade back to
			// this value.
			mDarknessOverlay.gameObject.SetActive (true);
		}
		// else - leave the overlay alone
		
		// This is mostly an assert check - it complains if we don't close the dialog, which we need to do to save/load for instance, since we we're showing one dialog over another
		if (mDialogComponent)
		{
			// This only logs. The old dialog is not closed and is replaced as the tracked one
			// below.
			Debug.LogError ("ModalDialogManager.ShowDialog called for a dialog of type {0} ({1}) but still has old dialog of type {2} ({3}) showing", 
				dialog.GetType().Name, friendlyName, mDialogComponent.GetType().Name, mActiveDialogFriendlyName);
		}
		
		mDialogComponent = dialog;
		mActiveDialogFriendlyName = friendlyName;
		// The Grow intro animates the overlay colour even when showDarknessOverlay is false and
		// the overlay stays hidden.
		IntroTransition (dialog, darknessOverlayAlpha, yOffset);
		
		return dialog;
	}
	

	public void CloseDialog()
	{
		if (mDarknessOverlay.gameObject.activeInHierarchy)
		{
			// This undoes OverrideDarknessOverlayPositionZ, but only when the overlay is active.
			mDarknessOverlay.transform.SetPositionZ (DIALOG_DARKNESS_OVERLAY_Z_POSITION);
			mDarknessOverlay.gameObject.SetActive (false);
		}

		if (mDialogComponent != null)
		{
			OutroTransition (mDialogComponent);
			// Cleared immediately, so dialogIsShowing is false even while an outro tween is still
			// running.
			mDialogComponent = null;
		}
	}
	
	
	UiTransitionType GetTransitionType (DialogBase dialog)
	{
		// some classes just can't adopt the new prettier default transitions without looking odd, so we're allowing a dialog per-class (could be per instance) basis to bypass the
		// default transition type, whatever it is
		if (dialog.dialogData.transitionType == UiTransitionType.UseDefault)
		{
			// UseDefault currently resolves to Grow.
			return DEFAULT_TRANSITION_TYPE;
		}
		
		// or use the provided transition
		return dialog.dialogData.transitionType;
	}
	
	
	void IntroTransition (DialogBase dialog, float darknessOverlayAlpha, float yOffset = 0)
	{
		float x = (Helpers.ScreenExtentsWidth - dialog.dialogWidth) / 2;
		// This gives the top-left corner of a centred dialog. For example, 960x640 extents with a
		// 600x400 dialog give x = 180 and y = 640 - 120 = 520, leaving the bottom edge at 120.
		float y = Helpers.ScreenExtentsHeight - ((Helpers.ScreenExtentsHeight - dialog.dialogHeight) / 2) + yOffset;
		
		switch (GetTransitionType (dialog))
		{
		case UiTransitionType.None:
			dialog.transform.position = new Vector3 (x, y, DIALOG_Z_POSITION);
			break;
		case UiTransitionType.SlideRightToLeft:
			dialog.transform.position = new Vector3 (x + Helpers.ScreenExtentsWidth, y, DIALOG_Z_POSITION);
			dialog.transform.DOMoveX (x, TWEEN_TIME_SECONDS).SetEase (TRANSITION_EASE_TYPE);
			break;
		case UiTransitionType.SlideLeftToRight:
			dialog.transform.position = new Vector3 (x - Helpers.ScreenExtentsWidth, y, DIALOG_Z_POSITION);
			dialog.transform.DOMoveX (x, TWEEN_TIME_SECONDS).SetEase (TRANSITION_EASE_TYPE);
			break;
		case UiTransitionType.Grow:
			dialog.transform.position = new Vector3 (x, y, DIALOG_Z_POSITION);
			// This overwrites the line above. Grow starts from the dialog's centre at near-zero
			// scale and tweens the corner back to (x, y), so the dialog appears to grow from its
			// centre.
			dialog.transform.position = new Vector3 (x + (dialog.dialogWidth * 0.5f), y - (dialog.dialogHeight * 0.5f), DIALOG_Z_POSITION);
			dialog.transform.localScale = new Vector3 (0.001f, 0.001f, 0.001f);
			dialog.transform.DOScale (Vector3.one, TWEEN_TIME_SECONDS).SetEase (TRANSITION_EASE_TYPE);
			dialog.transform.DOMove (new Vector3 (x, y, DIALOG_Z_POSITION), TWEEN_TIME_SECONDS).SetEase (TRANSITION_EASE_TYPE);
			// The overlay fades from 0 to darknessOverlayAlpha over the same duration as the
			// dialog.
			mDarknessOverlay.color = new Color (mDarknessOverlay.color.r, mDarknessOverlay.color.g, mDarknessOverlay.color.b, 0);
			Color newColor = new Color (mDarknessOverlay.color.r, mDarknessOverlay.color.g, mDarknessOverlay.color.b, darknessOverlayAlpha);
			DOTween.To (()=> mDarknessOverlay.color, color=> mDarknessOverlay.color = color, newColor, TWEEN_TIME_SECONDS); // animate the color from one to the other
			break;
		}
	}
	
	
	void OutroTransition (DialogBase dialog)
	{
		UiTransitionType transitionType = GetTransitionType (dialog);
		float x = (Helpers.ScreenExtentsWidth - dialog.dialogWidth) / 2;
		float y = Helpers.ScreenExtentsHeight - ((Helpers.ScreenExtentsHeight - dialog.dialogHeight) / 2);
		
		// intros play on a different transition style for some dialogs, because the same transition as the intro transitions look choatically visually busy
		if (!USE_OUTRO_TRANSITIONS)
		{
			// With outros off, the non-None cases below are unreachable.
			transitionType = UiTransitionType.None;
		}
		
		switch (transitionType)
		{
		case UiTransitionType.None:
			DestroyDialog (dialog);
			break;
		case UiTransitionType.SlideRightToLeft:
			// modal dialogs can play their own sound, and modal dialogs close themselves on an animation timer (in addition to buttons accepting or declining)
			dialog.transform.DOMoveX (-Helpers.ScreenExtentsWidth, TWEEN_TIME_SECONDS).SetEase (TRANSITION_EASE_TYPE).OnComplete (()=> {DestroyDialog (dialog);});
			break;
		case UiTransitionType.SlideLeftToRight:
			dialog.transform.DOMoveX (Helpers.ScreenExtentsWidth, TWEEN_TIME_SECONDS).SetEase (TRANSITION_EASE_TYPE).OnComplete (()=> {DestroyDialog (dialog);});
			break;
		case UiTransitionType.Grow:
			Vector3 newScale = new Vector3 (0.001f, 0.001f, 0.001f);
			Vector3 newPosition = new Vector3 (x + (dialog.dialogWidth * 0.5f), y - (dialog.dialogHeight * 0.5f), DIALOG_Z_POSITION);
			// modal dialogs can play their own sound, and modal dialogs close themselves on an animation timer (in addition to buttons accepting or declining)
			dialog.transform.DOScale (newScale, TWEEN_TIME_SECONDS).SetEase (TRANSITION_EASE_TYPE).OnComplete (()=> {DestroyDialog (dialog);});
			dialog.transform.DOMove (newPosition, TWEEN_TIME_SECONDS).SetEase (TRANSITION_EASE_TYPE);
			break;
		}
	}
	
	
	void DestroyDialog (DialogBase dialog)
	{
		GameObject.Destroy (dialog.gameObject);
	}
	
	
	// getter so that other objects can see what dialog is showing (generally push dealing with dialogs, since we need to save/load around dialogs)
	public bool dialogIsShowing
	{
		get
		{
			return mDialogComponent != null;
		}
	}
	
	
	// useful when a dialog has sub dialogs, and they open above the existing darkness overlay - thereby showing up *behind* the darkness overlay
	public void OverrideDarknessOverlayPositionZ (float newPositionZ)
	{
		// This stays in effect until CloseDialog restores the default z.
		mDarknessOverlay.transform.SetPositionZ (newPositionZ);
	}
}

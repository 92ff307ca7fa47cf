using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// Owns at most one modal callout (mCallout) and at most one tooltip at a time. A full-screen click
/// shield sits behind modal callouts and swallows taps meant for the scene.
/// </summary>
public class CalloutManager : PersistentSingleton<CalloutManager>
{
	#region constants
	const float CLICK_SHIELD_OVERLAY_Z_POSITION = -5f;
	/// <summary>
	/// A z of -6 sits in front of the click shield at -5 and behind the dialog overlay (-9.5) and
	/// dialogs (-10) in ModalDialogManager.
	/// </summary>
	const float CALLOUT_Z_POSITION = -6f; // intentionally slightly lower than mDarknessOverlay
	/// <summary>
	/// These buffers are used both when placing the arrow and in CalloutFitsOnScreen, so changing
	/// one shifts both the layout and the fit test.
	/// </summary>
	const float ARROW_BUFFER_BELOW = 11;
	const float ARROW_BUFFER_ABOVE = 10;
	const float ARROW_BUFFER_LEFT = 10;
	const float ARROW_BUFFER_RIGHT = 10;
	const float CALLOUT_SCREEN_SIDE_BUFFER_DEFAULT_VALUE = 8f;
	#endregion
	

	#region properties/variables
	tk2dSlicedSprite mClickShield;
	CalloutBase mCallout = null; // the active callout
	string mActiveCalloutFriendlyName;
	
	Dictionary<int, CalloutBase> mTooltips; // the active tooltip(s) (keyed on the parent instance id, so that way we can make sure *only the appropriate* callout tooltip gets hidden when needed
	
	/// <summary>
	/// Nothing shown here changes this value except CloseCallout, which restores the default.
	/// </summary>
	float mCalloutScreenSideBuffer = CALLOUT_SCREEN_SIDE_BUFFER_DEFAULT_VALUE;
	
	/// <summary>
	/// Each callback slot holds only one callback. A new Show call overwrites it, and the previous
	/// callback is never invoked.
	/// </summary>
	Action mOnCalloutClosed;
	Action mOnTooltipClosed;
	#endregion
	
	
	public override void Awake()
	{
		base.Awake();
		
		CreateClickShield();
		mTooltips = new Dictionary<int, CalloutBase>();
	}
	
	
	void CreateClickShield()
	{
		object clickShieldAsset = Resources.Load ( "CalloutClickShield" );
		GameObject clickShield = GameObject.Instantiate (clickShieldAsset as GameObject);
		GameObject.DontDestroyOnLoad (clickShield);
		clickShield.transform.SetParent (transform);
		
		// for effective use of the dialog overlay,  the overlay needs to be the width of out usable screen size to debug this, for some reason we have to do 
		// the calculation in the inverse direction here - set the dimensions, then back calculate how many pixels each unit is (instead of an getMinBounds().x like I tried to do originally)
		mClickShield = clickShield.GetComponent<tk2dSlicedSprite>();

		// stands for Width(Height)  SCREEN_EXTENT - not to be confused with the DEVICE screen height (which is more like 640)
		mClickShield.dimensions = new Vector2(Helpers.ScreenExtentsWidth + 4, Helpers.ScreenExtentsHeight + 4);
		
		mClickShield.SortingOrder = -5; // put the click shield on top of other stuff in the scene
		mClickShield.transform.localPosition = new Vector3(-2, -2, CLICK_SHIELD_OVERLAY_Z_POSITION); // needs to be -5 so that it's in front of everything else, but not a draw order issue
		// OnDestroy removes this handler again.
		mClickShield.GetComponent <tk2dUIItem>().OnClick += ClickShieldClicked;
		// The shield starts hidden; only a modal ShowCallout turns it on.
		mClickShield.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// With a modal callout whose data disallows outside-touch closing, the shield still absorbs
	/// the tap but nothing closes.
	/// </summary>
	void ClickShieldClicked()
	{
		// if the modal callout said it was ok to close the modal callout when clicking outside the callout (parameter on the call to ShowCallout<T>)
		if (mCallout != null && mCallout.calloutData.closeOnTouchOutsideCallout)
		{
			CloseCallout ();
		}
	}
	
	
	public T ShowTooltip<T>(CalloutDataBase calloutData, float originX, float originY, int parentInstanceId, CalloutDirection calloutDirection = CalloutDirection.DIRECTION_ANY, Action onTooltipClosed = null) where T : CalloutBase
	{
		// This is set before the old tooltips are destroyed, so a replaced tooltip's callback is
		// dropped without being called.
		mOnTooltipClosed = onTooltipClosed;
		
		T callout = GuiBase.Create <T>(calloutData);
		
		// Tooltips are never modal and never enable the click shield.
		calloutData.isModal = false;
		
		// close any old tooltips - one already open for the same thing is replaced by the new one
		foreach (int openTooltipParentId in mTooltips.Keys)
		{
			Destroy (mTooltips[openTooltipParentId].gameObject);
		}
		
		// Clearing only after the loop matters, because modifying a Dictionary while enumerating
		// its Keys throws InvalidOperationException.
		mTooltips.Clear();
		// After Clear, Add cannot hit a duplicate key, so at most one tooltip exists at any time.
		mTooltips.Add (parentInstanceId, callout);
		
		// Tooltips ignore touches entirely. They go away only through HideTooltip, HideAllTooltips
		// or a later ShowTooltip.
		callout.CloseOnTouchCallout(false);
		callout.CloseOnTouchOutsideCallout(false);

		// position
		PositionCallout (callout, originX, originY, calloutDirection);
		
		return callout;
	}
	
	
	public void HideTooltip (int parentInstanceId)
	{
		// An id that no longer owns the tooltip is a no-op, so a hide from an earlier parent
		// cannot remove a newer tooltip.
		if (mTooltips.ContainsKey (parentInstanceId))
		{
			// first, if anyone knows this on tooltip has closed, let's let them know
			if (mOnTooltipClosed != null)
			{
				mOnTooltipClosed ();
				// Cleared right after invoking so the callback fires at most once.
				mOnTooltipClosed = null;
			}
			Destroy (mTooltips[parentInstanceId].gameObject);
			mTooltips.Remove (parentInstanceId);
		}
	}
	
	
	/// <summary>
	/// Unlike HideTooltip, this neither invokes nor clears mOnTooltipClosed.
	/// </summary>
	public void HideAllTooltips()
	{
		foreach (int openTooltipParentId in mTooltips.Keys)
		{
			Destroy (mTooltips[openTooltipParentId].gameObject);
		}
		mTooltips.Clear();
	}


	// callers of ShowCallout can send in an arbitrary callout data class that derives from their callbase (because the callout data class derives from the ICalloutData interface),
	// but they can request a different callout to be displayed - eg if they request a vanilla data callout, but the callout that the manager displays is actually a more derived class,
	// for instance to decorate with arrow text, etc, then the callout will receive their callout data, but it won't default construct, so they will likely crash
	public void ShowCallout<T>(string friendlyName, CalloutDataBase calloutData, float originX, float originY, bool isModal = true, CalloutDirection calloutDirection = CalloutDirection.DIRECTION_ANY, Action onCalloutClosed = null) where T : CalloutBase
	{
		// During a scene change nothing is created and onCalloutClosed is never called.
		if (Singleton<ClickGame>.exists && Singleton<ClickGame>.Instance.isChangingScenes)
		{
			return;
		}
		
		mOnCalloutClosed = onCalloutClosed;
		
		T callout = GuiBase.Create <T>(calloutData);
		
		calloutData.isModal = isModal;
		
		// show / hide click shield
		if (isModal)
		{
			// A non-modal call leaves the shield untouched, so a shield from an earlier modal
			// callout stays up.
			mClickShield.gameObject.SetActive(true);
		}
		// else - don't hide the click shield, another modal callout might already be open
		
		// this is mostly an assert check that complains if we don't close one modal callout before showing another one
		if (mCallout)
		{
			// This only logs. Showing continues, and the previous callout is replaced as the
			// tracked one below, so callers should CloseCallout first.
			Debug.LogError ("CalloutManager.ShowCallout called for a callout of type {0} ({1}) but still has old callout of type {2} ({3}) showing", 
				callout.GetType().Name, friendlyName, mCallout.GetType().Name, mActiveCalloutFriendlyName);
		}

		mCallout = callout;
		mActiveCalloutFriendlyName = friendlyName;
		
		// position
		PositionCallout (callout, originX, originY, calloutDirection);
	}


	// position the callout relative to the asset it wants to call attention to
	void PositionCallout (CalloutBase callout, float originX, float originY, CalloutDirection calloutDirection)
	{
		// For DIRECTION_ANY, the preference order is up, down, left, right. When nothing fits, the
		// callout goes above anyway. Any other enum value leaves the callout where Create put it.
		switch (calloutDirection)
		{
		case CalloutDirection.DIRECTION_ANY:
			
			// if it fits above, show above
			if (CalloutFitsOnScreen (callout, CalloutDirection.DIRECTION_UP, originX, originY))
			{
				ShowAbove (callout, originX, originY);
			}
			else if (CalloutFitsOnScreen (callout, CalloutDirection.DIRECTION_DOWN, originX, originY))
			{
				ShowBelow (callout, originX, originY);
			}
			else if (CalloutFitsOnScreen (callout, CalloutDirection.DIRECTION_LEFT, originX, originY))
			{
				ShowLeft (callout, originX, originY);
			}
			else if (CalloutFitsOnScreen (callout, CalloutDirection.DIRECTION_RIGHT, originX, originY))
			{
				ShowRight (callout, originX, originY);
			}
			else
			{
				ShowAbove (callout, originX, originY);
			}
			break;
		case CalloutDirection.DIRECTION_UP:
			ShowAbove (callout, originX, originY);
			break;
		case CalloutDirection.DIRECTION_DOWN:
			ShowBelow (callout, originX, originY);
			break;
		case CalloutDirection.DIRECTION_LEFT:
			ShowLeft (callout, originX, originY);
			break;
		case CalloutDirection.DIRECTION_RIGHT:
			ShowRight (callout, originX, originY);
			break;
		}
	}
	
	
	/// <summary>
	/// The callout's position is its left/top corner: x is the left edge and y the top edge
	/// (originY + height + arrow height). Only the horizontal axis is clamped here.
	/// </summary>
	void ShowAbove (CalloutBase callout, float originX, float originY)
	{
		float screenWidth = Helpers.ScreenExtentsWidth; // NOT Device
		float reposition = 0;
		bool repositioned = false;
		
		callout.arrow.SetSprite ("callout_arrow_down");
		
		// assume that it fits horizontally - z 6 is in front of z 7 - anything above origin must be lower Z than origin
		reposition = originX - (callout.width / 2);

		// Clamp example with screenWidth 960, buffer 8 and width 200. originX 50 gives -50,
		// clamped to 8. originX 900 gives 800 + 200 = 1000 > 952, so 752.
		if (reposition < mCalloutScreenSideBuffer)
		{
			repositioned = true;
			reposition = mCalloutScreenSideBuffer;
		}
		else if (reposition + callout.width > (screenWidth - mCalloutScreenSideBuffer))
		{
			repositioned = true;
			reposition = screenWidth - mCalloutScreenSideBuffer - callout.width;
		}
		
		// position the callout first (using a known Z to make sure it's fully in front of other callouts and origin objects)
		callout.transform.position = new Vector3 (reposition, originY + callout.height + callout.arrow.GetHeight(), CALLOUT_Z_POSITION);
		
		// if we repositioned, that means we're off-center from where we want to point, so we want to reposition the arrow to point at the correct object again
		if (repositioned)
		{
			// Once the body is shifted, the arrow is placed in world space at originX so it still
			// points at the origin.
			callout.arrow.transform.SetPositionX (originX);
		}
		else
		{
			callout.arrow.transform.SetLocalPositionX (0);
		}
		
		// set the correct height above
		callout.arrow.transform.SetLocalPositionY (-(callout.height / 2) - ARROW_BUFFER_ABOVE);
	}
	
	
	void ShowBelow (CalloutBase callout, float originX, float originY)
	{
		float screenWidth = Helpers.ScreenExtentsWidth;
		float reposition = 0;
		bool repositioned = false;
		
		callout.arrow.SetSprite ("callout_arrow_up");
		
		// assume that it fits horizontally - z 6 is in front of z 7 - anything above origin must be lower Z than origin
		reposition = originX - (callout.width / 2);

		if (reposition < mCalloutScreenSideBuffer)
		{
			repositioned = true;
			reposition = mCalloutScreenSideBuffer;
		}
		else if (reposition + callout.width > (screenWidth - mCalloutScreenSideBuffer))
		{
			repositioned = true;
			reposition = screenWidth - mCalloutScreenSideBuffer - callout.width;
		}
		
		// position first
		callout.transform.position = new Vector3 (reposition, originY - callout.arrow.GetHeight(), CALLOUT_Z_POSITION);
		
		// if we repositioned, that means we're off-center from where we want to point, so we want to reposition the arrow to point at the correct object again
		if (repositioned)
		{
			callout.arrow.transform.SetPositionX (originX);
		}
		else
		{
			callout.arrow.transform.SetLocalPositionX (0);
		}
		
		// set the correct height below
		callout.arrow.transform.SetLocalPositionY (((callout.height / 2) + ARROW_BUFFER_BELOW));
	}
	
	
	void ShowLeft (CalloutBase callout, float originX, float originY)
	{
		float screenHeight = Helpers.ScreenExtentsHeight;
		float reposition = 0;
		bool repositioned = false;
		
		callout.arrow.SetSprite ("callout_arrow_right");
		
		// assume that it fits horizontally - z 6 is in front of z 7 - anything above origin must be lower Z than origin
		reposition = originY + (callout.height / 2);

		// Here reposition is the top edge and reposition - height the bottom. For example, height
		// 100, originY 30 and buffer 8 give a bottom of -20, so the top moves to 108.
		if (reposition - callout.height < mCalloutScreenSideBuffer)
		{
			repositioned = true;
			reposition = mCalloutScreenSideBuffer + callout.height;
		}
		else if (reposition > (screenHeight - mCalloutScreenSideBuffer))
		{
			repositioned = true;
			reposition = screenHeight - mCalloutScreenSideBuffer;
		}
		
		// position first
		callout.transform.position = new Vector3 (originX - callout.width - callout.arrow.GetWidth(), reposition, CALLOUT_Z_POSITION);
		// The arrow X is set regardless of clamping, since only the vertical axis can be
		// repositioned here.
		callout.arrow.transform.SetLocalPositionX (callout.width / 2 + ARROW_BUFFER_LEFT);
		
		// if we repositioned, that means we're off-center from where we want to point, so we want to reposition the arrow to point at the correct object again
		if (repositioned)
		{
			callout.arrow.transform.SetPositionY (originY);
		}
		else
		{
			callout.arrow.transform.SetLocalPositionY (0);
		}
	}
	
	
	void ShowRight (CalloutBase callout, float originX, float originY)
	{
		float screenHeight = Helpers.ScreenExtentsHeight;
		float reposition = 0;
		bool repositioned = false;
		
		callout.arrow.SetSprite ("callout_arrow_left");
		
		// assume that it fits horizontally - z 6 is in front of z 7 - anything above origin must be lower Z than origin
		reposition = originY + (callout.height / 2);
		if (reposition - callout.height < mCalloutScreenSideBuffer)
		{
			repositioned = true;
			reposition = mCalloutScreenSideBuffer + callout.height;
		}
		else if (reposition > (screenHeight - mCalloutScreenSideBuffer))
		{
			repositioned = true;
			reposition = screenHeight - mCalloutScreenSideBuffer;
		}
		
		// position first
		callout.transform.position = new Vector3 (originX + callout.arrow.GetWidth(), reposition, CALLOUT_Z_POSITION);
		// The arrow is mirrored to the left side of the body, offset by ARROW_BUFFER_RIGHT.
		callout.arrow.transform.SetLocalPositionX (-(callout.width / 2) - ARROW_BUFFER_RIGHT);
		
		// if we repositioned, that means we're off-center from where we want to point, so we want to reposition the arrow to point at the correct object again
		if (repositioned)
		{
			callout.arrow.transform.SetPositionY (originY);
		}
		else
		{
			callout.arrow.transform.SetLocalPositionY (0);
		}
	}
	
	
	// checks if some desired callout position would run the callout off-screen (false) - in which case we want to try another position - or if it fits on-screen (true)
	bool CalloutFitsOnScreen (CalloutBase callout, CalloutDirection calloutDirection, float originX, float originY)
	{
		float calloutWidth = callout.width;
		float calloutHeight = callout.height;
		float screenWidth = Helpers.ScreenExtentsWidth;
		float screenHeight = Helpers.ScreenExtentsHeight;
		float positionX = 0;
		float positionY = 0;
		
		tk2dSprite arrow = callout.arrow;
		
		// assume that it fits horizontally - z 6 is in front of z 7 - anything above origin must be lower Z than origin
		switch (calloutDirection)
		{
		case CalloutDirection.DIRECTION_UP:
			positionX = originX - (callout.width / 2);
			// The ±arrow buffer terms appear only in this test, not in the Show methods.
			positionY = originY + calloutHeight + arrow.GetHeight() - ARROW_BUFFER_ABOVE;
			break;
		case CalloutDirection.DIRECTION_DOWN:
			positionX = originX - (callout.width / 2);
			positionY = originY - arrow.GetHeight() + ARROW_BUFFER_BELOW;
			break;
		case CalloutDirection.DIRECTION_LEFT:
			positionX = originX - callout.width - arrow.GetWidth() + ARROW_BUFFER_LEFT;
			positionY = originY + (callout.height / 2);
			break;
		case CalloutDirection.DIRECTION_RIGHT:
			positionX = originX + arrow.GetWidth() - ARROW_BUFFER_RIGHT;
			positionY = originY + (callout.height / 2);
			break;
		}
		
		// All four clips are computed, but each direction checks only the edge it grows toward.
		// The cross axis is clamped afterwards by the Show method. DIRECTION_ANY matches no case
		// and always returns false.
		bool hClipLeft = false;
		bool hClipRight = false;
		bool vClipTop = false;
		bool vClipBottom = false;
		
		// look at callout for being too far left or right
		if (positionX < mCalloutScreenSideBuffer)
		{
			hClipLeft = true;
		}
		if (positionX + calloutWidth > (screenWidth - mCalloutScreenSideBuffer))
		{
			hClipRight = true;
		}
		
		// check for vertical too far bottom / top
		if (positionY - calloutHeight < mCalloutScreenSideBuffer)
		{
			vClipBottom = true;
		}
		if (positionY > (screenHeight - mCalloutScreenSideBuffer))
		{
			vClipTop = true;
		}
		
		// if we were horizontal, we don't want to clip horizontally, and vice versa
		if (calloutDirection == CalloutDirection.DIRECTION_UP)
		{
			// we don't care about horizontal clips - we HAVE fit! since we were told we're allowed to be up, and we fit!
			if (!vClipTop)
			{
				return true;
			}
		}
		else if (calloutDirection == CalloutDirection.DIRECTION_DOWN)
		{
			// we don't care about horizontal clips - we HAVE fit! since we were told we're allowed to be down, and we fit!
			if (!vClipBottom)
			{
				return true;
			}
		}
		else if (calloutDirection == CalloutDirection.DIRECTION_LEFT)
		{
			// we don't care about vertical clips - we have fit! since we were told we're allowed to be left, and we fit!
			if (!hClipLeft)
			{
				return true;
			}
		}
		else if (calloutDirection == CalloutDirection.DIRECTION_RIGHT)
		{
			// we don't care about vertical clips - we have fit! since we were told we're allowed to be right, and we fit!
			if (!hClipRight)
			{
				return true;
			}
		}
		
		return false; // default to does not fit, for safety purposes
	}
	

	public void CloseCallout()
	{
		// Resetting happens before anything else, even when no callout is open.
		mCalloutScreenSideBuffer = CALLOUT_SCREEN_SIDE_BUFFER_DEFAULT_VALUE;
		
		// The shield is hidden even if the current callout was non-modal and another owner turned
		// it on.
		if (mClickShield.gameObject.activeInHierarchy)
		{
			mClickShield.gameObject.SetActive(false);
		}
		
		if (mCallout != null)
		{
			if (mOnCalloutClosed != null)
			{
				// The callback runs before the callout is destroyed and is cleared afterwards, so
				// it fires once. Tooltips are not affected.
				mOnCalloutClosed ();
				mOnCalloutClosed = null;
			}
			Destroy (mCallout.gameObject);
			mCallout = null;
		}
	}
	
	
	/// <summary>
	/// Tooltips do not count; this reflects only the modal/non-modal callout slot.
	/// </summary>
	public bool calloutIsShowing
	{
		get
		{
			return mCallout != null;
		}
	}
	
	
	#region extra callout show helpers
	public static CalloutTooltip ShowTooltip(string text, float originX, float originY, int parentInstanceId, CalloutDirection calloutDirection = CalloutDirection.DIRECTION_ANY, float delayBeforeShowing = 0, Action onCalloutClosed = null)
	{
		// callout data sent in means nothing in some contexts, ie the tooltip will just ignore the button text, but no dialogs are allowed to display themselves with only text
		CalloutDataTooltip data = new CalloutDataTooltip (text, delayBeforeShowing);
		
		// onCalloutClosed is wired to the tooltip close callback, which HideTooltip fires but
		// HideAllTooltips does not.
		CalloutTooltip instance = CalloutManager.Instance.ShowTooltip <CalloutTooltip> (data, originX, originY, parentInstanceId, calloutDirection, onCalloutClosed);
		
		return instance;
	}
	
	
	public static void ShowCalloutSimpleText(string text, float originX, float originY, string friendlyName = "SimpleText Callout Helper", bool isModal = true, CalloutDirection calloutDirection = CalloutDirection.DIRECTION_ANY, Action onCalloutClosed = null)
	{
		CalloutDataSimpleText data = new CalloutDataSimpleText (text);
		CalloutManager.Instance.ShowCallout <CalloutSimpleText> (friendlyName, data, originX, originY, isModal, calloutDirection, onCalloutClosed);
	}
	
	
	public static void ShowCalloutOneButtonTutorial(string text, TutorialType tutorialType, float originX, float originY, string friendlyName = "One Button Tutorial Callout Helper", bool isModal = true, CalloutDirection calloutDirection = CalloutDirection.DIRECTION_ANY, Action onCalloutClosed = null)
	{
		CalloutDataOneButtonTutorial data = new CalloutDataOneButtonTutorial (text, tutorialType);
		CalloutManager.Instance.ShowCallout <CalloutOneButtonTutorial> (friendlyName, data, originX, originY, isModal, calloutDirection, onCalloutClosed);
	}
	#endregion
	
	
	// getter so that other objects can see what callout is showing
	public string activeCalloutFriendlyName
	{
		get
		{
			return mActiveCalloutFriendlyName;
		}
	}
	
	
	void OnDestroy()
	{
		if (mClickShield != null)
		{
			// Guarded because Awake may not have created the shield if this duplicate singleton
			// was discarded early.
			mClickShield.GetComponent <tk2dUIItem>().OnClick -= ClickShieldClicked;
		}
	}
}

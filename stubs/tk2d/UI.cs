// Stand-in for 2D Toolkit's UI (tk2dUIItem, tk2dUIBaseItemControl, tk2dUIToggleButton, tk2dUIUpDownButton,
// tk2dUILayout, tk2dUIScrollableArea, tk2dUIScrollbar, tk2dUIMask, tk2dUIManager; the plug-in is not available here).
// There is no touch screen: the host taps an item (SimulateTap), which raises the item's events as a finger's press
// and release would. Toggle buttons flip IsOn when clicked; scrollable areas keep their lengths and scroll value.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;
	public event Action<tk2dUIItem> OnClickUIItem;

	// a finger pressing the item and lifting over it
	public void SimulateTap()
	{
		if (OnDown != null) OnDown();
		if (OnUp != null) OnUp();
		if (OnClick != null) OnClick();
		if (OnClickUIItem != null) OnClickUIItem(this);
		if (OnRelease != null) OnRelease();
	}
}

// a control driven by the tk2dUIItem on its object
public class tk2dUIBaseItemControl : MonoBehaviour
{
	tk2dUIItem mUiItem;

	public tk2dUIItem uiItem
	{
		get
		{
			if (mUiItem == null) mUiItem = GetComponent<tk2dUIItem>();
			return mUiItem;
		}
	}

	public static void ChangeGameObjectActiveStateWithNullCheck(GameObject go, bool isActive)
	{
		if (go != null && go.activeSelf != isActive) go.SetActive(isActive);
	}
}

public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
	[SerializeField] bool isOn;

	public event Action<tk2dUIToggleButton> OnToggle;

	public bool IsOn
	{
		get { return isOn; }
		// Unlike 2D Toolkit, no on or off state objects are switched here; only OnToggle fires.
		set
		{
			if (isOn == value) return;
			isOn = value;
			if (OnToggle != null) OnToggle(this);
		}
	}

	void OnEnable()
	{
		if (uiItem != null) uiItem.OnClick += ButtonClick;
	}

	void OnDisable()
	{
		if (uiItem != null) uiItem.OnClick -= ButtonClick;
	}

	void ButtonClick() { IsOn = !IsOn; }
}

// a button with an up and a down look (nothing is drawn here): what it has is its uiItem
public class tk2dUIUpDownButton : tk2dUIBaseItemControl
{
}

// the rectangle (bMin, bMax: bottom-left and top-right corners, local units) that a UI element takes
public class tk2dUILayout : MonoBehaviour
{
	public Vector3 bMin = new Vector3(0f, -1f, 0f);
	public Vector3 bMax = new Vector3(1f, 0f, 0f);

	public Vector3 GetMinBounds() { return new Vector3(Mathf.Min(bMin.x, bMax.x), Mathf.Min(bMin.y, bMax.y), Mathf.Min(bMin.z, bMax.z)); }
	public Vector3 GetMaxBounds() { return new Vector3(Mathf.Max(bMin.x, bMax.x), Mathf.Max(bMin.y, bMax.y), Mathf.Max(bMin.z, bMax.z)); }

	public void SetBounds(Vector3 pMin, Vector3 pMax)
	{
		bMin = pMin;
		bMax = pMax;
	}
}

public class tk2dUIScrollbar : MonoBehaviour
{
	public float scrollBarLength;
	public float Value;
}

// a vertical list window: contentContainer moves up by the scroll value times the length that doesn't fit
public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	public tk2dUIScrollbar scrollBar;
	public bool allowScrollWheel = true;
	public bool allowSwipeScrolling = true;

	[SerializeField] float contentLength;
	[SerializeField] float visibleAreaLength = 1f;
	float percent;

	public float ContentLength { get { return contentLength; } set { contentLength = value; UpdateScroll(); } }
	public float VisibleAreaLength { get { return visibleAreaLength; } set { visibleAreaLength = value; UpdateScroll(); } }

	public void SetScrollPercentWithoutEvent(float newScrollPercent)
	{
		percent = Mathf.Clamp01(newScrollPercent);
		UpdateScroll();
	}

	void UpdateScroll()
	{
		if (contentContainer != null)
		{
			Vector3 p = contentContainer.transform.localPosition;
			contentContainer.transform.localPosition = new Vector3(p.x, percent * Mathf.Max(0f, contentLength - visibleAreaLength), p.z);
		}
		if (scrollBar != null) scrollBar.Value = percent;
	}
}

// hides what lies outside it (nothing is drawn here)
public class tk2dUIMask : MonoBehaviour
{
}

// turns touches into item events; the host's taps go straight to tk2dUIItem.SimulateTap
public class tk2dUIManager : MonoBehaviour
{
}

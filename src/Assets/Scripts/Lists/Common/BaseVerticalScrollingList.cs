/*
 * Stacks list items top to bottom inside a tk2d scrollable area's content container and keeps the
 * scroll length equal to their combined height. Subclasses supply items through AddInitialItems,
 * which Start calls before it centers the list, places the scroll bar and sizes the collider from
 * the first item's width. Awake must run first because it creates the item list that OnEnable
 * refreshes.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseVerticalScrollingList : MonoBehaviour
{
    public GameObject listItemPrefab;
    public float itemGapVertical;
    /// <summary>
    /// Kept in display order, and the item at index 0 sets the width of the whole list.
    /// </summary>
    private List<BaseListItem> mListItems; 
    private tk2dUIScrollableArea mScrollableArea;
    
    protected abstract void AddInitialItems();

    protected virtual void OnEnable()
    {
        RefreshUiAllItems();
    }

    protected void RefreshUiAllItems()
    {
        for (int i = 0; i < mListItems.Count; i++)
        {
            mListItems[i].RefreshUi();
        }
    }

    void Awake()
    {
        mScrollableArea = GetComponent<tk2dUIScrollableArea>();
        if (mScrollableArea == null)
        {
            Debug.LogError("{0} contains no tk2dUIScrollableArea", name);
        }

        mListItems = new List<BaseListItem>();
    }

    void Start()
    {
        AddInitialItems();
        // Layout needs the first item's width, so it is skipped when the list is empty; for
        // example, a screen width of 640 and a list width of 400 give x = 120.
        if (mListItems.Count > 0)
        {
            // Place the list so that it's centered horizontally
            transform.SetPositionX((Helpers.ScreenExtentsWidth - GetWidth()) / 2);

            SetScrollBarPosition();

            FitCollider();
        }
    }

    protected void AddItem(BaseListItem item)
    {
        item.transform.parent = mScrollableArea.contentContainer.transform;

        // Height is measured before the item is added, so the new item goes one gap below the
        // current bottom; items of 50 and 50 with a gap of 10 give 110, placing the third item at
        // y = -120.
        float contentHeight = CalculateContentHeight();
        if (mListItems.Count > 0)
        {
            item.transform.localPosition = new Vector3(0, -(contentHeight + itemGapVertical), 0);
        }
        else
        {
            item.transform.localPosition = new Vector3(0, 0, 0);
        }

        item.transform.gameObject.SetActive(true);
        mListItems.Add(item);
        UpdateScrollBounds();
    }

    /// <summary>
    /// Only drops the entry from the list, and callers can put off the scroll-length update while
    /// removing several items.
    /// </summary>
    protected void RemoveItemAtIndex(int index, bool updateScrollBounds = true)
    {
        mListItems.RemoveAt(index);
        if (updateScrollBounds)
            UpdateScrollBounds();
    }

    protected int GetItemIndex(BaseListItem item)
    {
        return mListItems.IndexOf(item);
    }

    public float visibleAreaLength
    {
        get { return mScrollableArea.VisibleAreaLength; }
    }

    public void SetVisibleAreaLength(float visibleLength)
    {
        mScrollableArea.VisibleAreaLength = visibleLength;
    }

    private void SetScrollBarPosition()
    {
        if (mScrollableArea.scrollBar != null)
        {
            // The scroll bar sits 13 units to the right of the items and spans the visible length.
            mScrollableArea.scrollBar.transform.SetLocalPositionX(GetWidth() + 13);
            mScrollableArea.scrollBar.scrollBarLength = mScrollableArea.VisibleAreaLength;
        }
    }

    private void FitCollider()
    {
        // We need the collider to be the correct size for our scrolling list to work
        BoxCollider box = GetComponent<BoxCollider>();
        box.size = new Vector3(GetWidth(), mScrollableArea.VisibleAreaLength, box.size.z);
        // The center is set half-way down so the box hangs below the list origin; a width of 200
        // and a visible length of 400 give a center of (100, -200).
        box.center = new Vector3(GetWidth() / 2, -(box.size.y / 2), box.center.z);
    }

    private float GetWidth()
    {
        if (mListItems.Count == 0)
            Debug.LogError("BaseVerticalScrollingList.GetWidth but mListItems contains 0 items");

        return mListItems[0].GetWidth();
    }

    private float CalculateContentHeight()
    {
        if (mListItems.Count == 0)
            return 0;

        float itemHeightsCombined = 0;
        foreach (BaseListItem item in mListItems)
        {
            itemHeightsCombined += item.GetHeight();
        }
              
        // Total height of all the items, plus extra gaps between them 
        return itemHeightsCombined + ((mListItems.Count - 1) * itemGapVertical);
    }

    private void UpdateScrollBounds()
    {
        mScrollableArea.ContentLength = CalculateContentHeight();
    }

    public float contentLength
    {
        get { return mScrollableArea.ContentLength; }
    }

    public void DisableScrolling()
    {
        mScrollableArea.allowScrollWheel = false;
        mScrollableArea.allowSwipeScrolling = false;
    }

    protected virtual void OnDestroy()
    {}

    public void ScrollImmediate(float scrollPercent)
    {
        // Jumps straight to the given scroll percent without raising the scrollable area's scroll
        // event.
        mScrollableArea.SetScrollPercentWithoutEvent(scrollPercent);
    }
}

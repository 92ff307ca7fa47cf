using DG.Tweening;
using UnityEngine;
using System;

/// <summary>
/// Derived CalloutBase classes control the look of a callout - they handle the content of the callout
/// </summary>
public class CalloutBase : GuiBase
{
	[HideInInspector]
	public tk2dUILayout uiLayout;
	[HideInInspector]
	public tk2dUIItem uiItem;
	// the sprite used in a callout to display the arrow that points to the object the callout is for - stored here purely so that it can be used in the CalloutManager.PositionCallout functions
	public tk2dSprite arrow;
	
	float mWidth;
	float mHeight;
	// because a callout is always one instance of a derived CalloutBase class, we don't want "pointers" to functions to call when actions happen (eg clicking in a callout)
	// to be stored in the derived CalloutBase class, because only one callout broadcasts a change at a time, and multiple instances of the same callout would be sharing
	// one call back function - the callout decides whether to call the call back or not. 
	// So it's more appropriate to store these variables in the CalloutData, as the callout data pertains and is relevant to one instance of a callout. 
	// However, because we always transfer ownership of callout data to the callout manager when showing 
	// the callout (so that the owner of a callout doesn't have to worry if it's destroyed behind its back), 
	// the callout data classes CANNOT store references to Unity objects, or anything really that could be destroyed behind their back, because the call backs 
	// would still retain this memory.
	// It's not ideal, but it's the best middle ground we could come up with - I tried to store everything in a derivation of CalloutBase, but there were issues.
	protected CalloutDataBase mCalloutData;
	
	
	protected override void LocateObjects ()
	{
		base.LocateObjects ();
		
		uiItem = GetComponent<tk2dUIItem>();
		uiLayout = GetComponent<tk2dUILayout>();
		
		if (uiLayout == null)
		{
			Debug.LogError(@"Callout {0} has no uiLayout, please add a tk2dUILayout", GetType().Name);
		}
		
		if (uiItem == null)
		{
			Debug.LogError(@"Callout {0} has no tk2dUIItem - callouts require a tk2dUIItem and a box collider so that they can properly handle clicks, please add these to the callout", GetType().Name);
		}
		
		BoxCollider boxCollider = GetComponent<BoxCollider>();
		
		if (boxCollider == null)
		{
			Debug.LogError(@"Callout {0} has no BoxCollider - callouts require a tk2dUIItem and a box collider so that they can properly handle clicks, please add these to the callout", GetType().Name);
		}
	}
	
	
	protected virtual void OnEnable()
	{
		uiItem.OnClick += CalloutClicked;
	}
	
	
	protected virtual void OnDisable()
	{
		uiItem.OnClick -= CalloutClicked;
	}
	
	
	void CalloutClicked()
	{
		if (mCalloutData.closeOnTouchCallout)
		{
			CalloutManager.Instance.CloseCallout();
		}
	}
	
	
	public float width
	{
		get
		{
			return mWidth;
		}
	}
	
	
	public float height
	{
		get
		{
			return mHeight;
		}
	}

	
	// derived calloutbases should use passed in data to show content
	// it is mandatory that derived classes override SetData and clear all old settings, because each time a callout of a certain type is requested
	// it will use an existing instance of the one that happens to have been created once (this is to prevent creating and destroying callout instances, which
	// isn't great for GC)
	public CalloutDataBase calloutData
	{
		get
		{
			return mCalloutData;
		}
	}
	
	
	public override void SetData(IGuiData calloutData)
	{
		base.SetData (calloutData);
		
		mCalloutData = calloutData as CalloutDataBase;
		
		if (uiLayout == null)
		{
			Debug.LogError ("{0} - uiLayout must be set!", GetType().Name);
		}

		// width and height
		CalculateSize();
	}
	
	
	public void CalculateSize()
	{
		Vector3 maxBounds = uiLayout.GetMaxBounds();
		Vector3 minBounds = uiLayout.GetMinBounds();
		mWidth = maxBounds.x - minBounds.x;
		mHeight = maxBounds.y - minBounds.y;
	}
	
	
	public void CloseOnTouchCallout(bool close)
	{
		mCalloutData.closeOnTouchCallout = close;
	}
	
	
	public void CloseOnTouchOutsideCallout(bool close)
	{
		mCalloutData.closeOnTouchOutsideCallout = close;
	}
}

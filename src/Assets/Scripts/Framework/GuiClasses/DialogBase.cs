using DG.Tweening;
using UnityEngine;
using System;

/// <summary>
/// Derived DialogBase classes control the look of a dialog - they handle the content of the dialog
/// </summary>
public class DialogBase : GuiBase
{
	public tk2dUILayout dialogLayout;
	
	float mWidth;
	float mHeight;
	DialogDataBase mDialogData;


	public float dialogWidth
	{
		get
		{
			return mWidth;
		}
	}
	
	
	public float dialogHeight
	{
		get
		{
			return mHeight;
		}
	}

	
	// derived dialogs should use passed in data to show content
    // it is mandatory that derived classes override SetData and clear all old settings, because each time a dialog of a certain type is requested
    // it will use an existing instance of the one that happens to have been created once (this is to prevent creating and destroying dialog instances, which
    // isn't great for GC)
	public DialogDataBase dialogData
	{
		get
		{
			return mDialogData;
		}
	}
	
	
	public override void SetData(IGuiData dialogData)
	{
		base.SetData (dialogData);
		
		// store data in case we want to modify it, etc
		mDialogData = dialogData as DialogDataBase;
		
		if (dialogLayout == null)
		{
			Debug.LogError ("{0} - dialogLayout must be set!", GetType().Name);
		}
		
		// width and height
		CalculateSize();
	}
	

	public void CalculateSize()
	{
		Vector3 maxBounds = dialogLayout.GetMaxBounds();
		Vector3 minBounds = dialogLayout.GetMinBounds();
		mWidth = maxBounds.x - minBounds.x;
		mHeight = maxBounds.y - minBounds.y;
	}
}

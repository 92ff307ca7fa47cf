using UnityEngine;
using System;

/// <summary>
/// Base for UI controls; each finds the shared 2D UI camera on Awake, and Create builds a control
/// from data that names its prefab.
/// </summary>
public class GuiBase : MonoBehaviour, IGui
{
	protected tk2dCamera	mCamera;
	
	public tk2dCamera UICamera { get { return mCamera; } }
			
	protected virtual void Awake()
	{
		LocateObjects();
	}
					
	protected virtual void LocateObjects()
	{
		// Currently we have a single camera for all things UI
		GameObject cameraObject = GameObject.FindWithTag( "Main2dCamera" );
		// FindWithTag returns null when no object has the tag, so the null check avoids calling
		// GetComponent on null.
		mCamera = cameraObject != null ? cameraObject.GetComponent<tk2dCamera>() : null;
		if ( mCamera == null )
		{
			Debug.LogError( "{0} -> tk2dCamera was not found in the scene, please create one with the tag 'Main2dCamera'", GetType().Name );
		}
	}
	
	/// <summary>
	/// controlType must be a component on the prefab's root that implements IGui. SetData runs
	/// after Instantiate, so after Awake has run on an active prefab.
	/// </summary>
	public static IGui Create( Type controlType, IGuiData data )
	{
		// Find the prefab for this control, instantiate it and set the data on it
		var prefab = Resources.Load( data.prefabName ) as GameObject;
		var instance = GameObject.Instantiate( prefab );
		var control = (IGui)instance.GetComponent( controlType );
		control.SetData( data );
		return control;
	}
	

	public static T Create<T>( IGuiData data ) where T : GuiBase
	{
		// Find the prefab for this control, instantiate it and set the data on it
		var prefab = Resources.Load( data.prefabName ) as GameObject;
		var instance = GameObject.Instantiate( prefab );
		var control = instance.GetComponent<T>();
		control.SetData( data );
		return control;		
	}
	
				
	public virtual void SetData( IGuiData data )
	{}
	
	public void CenterOnScreen()
	{
		// Puts the control's origin at the screen centre and keeps its z depth, e.g. width 1024
		// gives x 512.
		transform.position = new Vector3( Helpers.ScreenExtentsWidth / 2, Helpers.ScreenExtentsHeight / 2, transform.position.z );		
	}
		
	protected virtual void OnDestroy()
	{}
	
	//
	// IGui implementation
	//
	GameObject IGui.gameObject			{	get { return gameObject;	}	}
	Transform IGui.transform			{	get { return transform;		}	}
	
	//
	// Public api
	//
	public void SetActive( bool value )
	{
		gameObject.SetActive( value );
	}
}

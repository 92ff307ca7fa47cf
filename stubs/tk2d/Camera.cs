// Stand-in for 2D Toolkit's tk2dCamera and tk2dCameraAnchor (the plug-in is not available here): the camera of the
// 2D scene, one world unit a screen pixel, whose extents are the whole screen; an anchor keeps its pixel offset.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	static tk2dCamera inst;

	public static tk2dCamera Instance
	{
		get
		{
			if (inst == null) inst = FindObjectOfType<tk2dCamera>();
			return inst;
		}
	}

	public Rect ScreenExtents { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
	public Camera ScreenCamera { get { return GetComponent<Camera>(); } }

	void Awake() { inst = this; }

	void OnDestroy()
	{
		if (inst == this) inst = null;
	}
}

// moves its object by the change of its offset, in pixels, from the screen point it is anchored to
public class tk2dCameraAnchor : MonoBehaviour
{
	[SerializeField] Vector2 anchorOffsetPixels = Vector2.zero;

	public Vector2 AnchorOffsetPixels
	{
		get { return anchorOffsetPixels; }
		set
		{
			// Moves by the change only; tk2d repositions the object from the anchor point itself.
			transform.localPosition += (Vector3)(value - anchorOffsetPixels);
			anchorOffsetPixels = value;
		}
	}
}

// Stand-in for Unity's built-in components (engine not available here): Renderer, BoxCollider, Camera, AudioListener.
// Nothing is drawn: they keep the values the code sets and reads.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		// the drawn size; a sprite stand-in sets it from its dimensions
		public Vector3 localSize = Vector3.zero;

		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(localSize, transform.lossyScale)); } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	// An orthographic camera where one world unit is one screen pixel, the camera's position at the screen's corner
	public class Camera : Behaviour
	{
		public int cullingMask = -1;

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (GameObject go in GameObject.sAll)
					if (go.activeInHierarchy)
						foreach (Camera c in go.GetComponents<Camera>())
							if (c.enabled) list.Add(c);
				return list.ToArray();
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 pos = transform.position;
			return new Vector3(pos.x + p.x, pos.y + p.y, pos.z + p.z);
		}
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}
}

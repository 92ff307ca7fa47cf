// Stand-in for Unity's UnityEngine.Input (engine not available here): the host presses keys for one frame and
// sets the pointer; there are no touches.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public class Gyroscope
	{
		public bool enabled;
	}

	public static class Input
	{
		static HashSet<KeyCode> sPressed = new HashSet<KeyCode>();      // set by the host, for the next frame
		static HashSet<KeyCode> sDownThisFrame = new HashSet<KeyCode>();
		static bool sMousePressed, sMouseDownThisFrame;
		static Gyroscope sGyro = new Gyroscope();

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return 0; } }
		public static Gyroscope gyro { get { return sGyro; } }

		public static bool GetKeyDown(KeyCode key) { return sDownThisFrame.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && sMouseDownThisFrame; }
		public static Touch GetTouch(int index) { throw new System.ArgumentException("Index out of bounds."); }

		// host side: a key press seen by GetKeyDown during the next frame (Mouse0: a click, as a tap makes)
		public static void PressKey(KeyCode key)
		{
			sPressed.Add(key);
			if (key == KeyCode.Mouse0) sMousePressed = true;
		}
		// host side: move the pointer; clicked = the button goes down during the next frame
		public static void SetPointer(Vector3 position, bool clicked)
		{
			mousePosition = position;
			if (clicked) sMousePressed = true;
		}

		internal static void BeginFrame()
		{
			sDownThisFrame = sPressed;
			sPressed = new HashSet<KeyCode>();
			sMouseDownThisFrame = sMousePressed;
			sMousePressed = false;
		}
	}
}

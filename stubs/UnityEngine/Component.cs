// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (engine not available here): a component
// belongs to one GameObject; MonoBehaviour's Invoke and coroutines run in the frame loop (EngineLoop).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mAwoken;          // Awake begun (a component is awoken once)
		internal bool mAwakeDone;       // Awake returned: OnEnable may follow
		internal bool mStarted;
		internal bool mEnabledCalled;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

		public bool CompareTag(string tag) { return mGameObject.tag == tag; }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (mGameObject == null || !mAwakeDone || !mGameObject.activeInHierarchy) return;
				if (value && !mEnabledCalled) { mEnabledCalled = true; EngineLoop.Send(this, "OnEnable"); }
				else if (!value && mEnabledCalled) { mEnabledCalled = false; EngineLoop.Send(this, "OnDisable"); }
			}
		}

		public bool isActiveAndEnabled { get { return mEnabled && mGameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = (IEnumerator)EngineLoop.Send(this, methodName, value == null ? null : new object[] { value });
			if (routine == null) return null;
			Coroutine c = StartCoroutine(routine);
			if (c != null) c.mMethodName = methodName;
			return c;
		}
		public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, routine, null); }
		public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, null, routine); }
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, null, null, methodName); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, null, null); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSecondsRealtime(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal string mMethodName;
		internal Coroutine mWaitingOn;
		internal int mResumeFrame;
		internal float mResumeTime;
		internal bool mRealtime;
		internal bool mDone;
	}
}

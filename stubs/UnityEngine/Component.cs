// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (engine not available here): a component
// belongs to one GameObject; MonoBehaviour's Invoke and coroutines run in the frame loop (EngineLoop).
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Ties each component to its GameObject and keeps its lifecycle flags; setting
	/// Behaviour.enabled sends OnEnable or OnDisable only after Awake has returned on an object
	/// active in its hierarchy, and MonoBehaviour hands Invoke and coroutines to EngineLoop.
	/// </summary>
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

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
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

	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1f); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }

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
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, null, null); }

	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}


	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal string mMethodName;
		internal Coroutine mWaitingOn;
		internal int mResumeFrame;
		internal float mResumeTime;
		internal bool mDone;
	}
}

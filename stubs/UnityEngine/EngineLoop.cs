// Stand-in for Unity's player loop (engine not available here). The host calls RunFrame with a frame's time:
// input, Start/Update/LateUpdate, the tween stand-in's update (onTweenUpdate), Invoke calls and coroutines,
// destroys, then a pending scene load. Life-cycle messages are found by reflection on any access level.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float FrameTime = 1f / 60f;

		// the tween stand-in's update, run once a frame after LateUpdate
		public static Action onTweenUpdate;
		// exceptions thrown by the game's messages: logged and counted, as Unity logs them and goes on
		public static int exceptionCount;

		internal static int sDeferAwake;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
		}

		class DestroyEntry
		{
			public Object target;
			public float time;
		}

		static Dictionary<Type, Dictionary<string, MethodInfo>> sMethods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static List<InvokeEntry> sInvokes = new List<InvokeEntry>();
		static List<Coroutine> sCoroutines = new List<Coroutine>();
		static List<DestroyEntry> sDestroys = new List<DestroyEntry>();

		#region Messages

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			Dictionary<string, MethodInfo> methods;
			if (!sMethods.TryGetValue(type, out methods)) sMethods[type] = methods = new Dictionary<string, MethodInfo>();
			string key = argCount == 0 ? name : name + "/" + argCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount) { found = m; break; }
			methods[key] = found;
			return found;
		}

		// calls the named method if the component has it; an exception is logged, as Unity does
		public static object Send(Component target, string method, object[] args = null)
		{
			MethodInfo m = FindMethod(target.GetType(), method, args == null ? 0 : args.Length);
			if (m == null) return null;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e)
			{
				exceptionCount++;
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static void SendToAll(string method, object[] args)
		{
			foreach (GameObject go in GameObject.sAll.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.mComponents.ToArray())
						if (c is MonoBehaviour && c.mAwoken && !c.mDestroyed) Send(c, method, args);
		}

		public static void SendApplicationPause(bool paused) { SendToAll("OnApplicationPause", new object[] { paused }); }
		public static void SendApplicationQuit() { SendToAll("OnApplicationQuit", null); }

		#endregion

		#region Activation

		// Awake (once) then OnEnable for each component of an active object and its active children
		internal static void Awaken(GameObject go)
		{
			if (sDeferAwake > 0 || !go.activeInHierarchy) return;
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c.mDestroyed || !go.activeInHierarchy) continue;
				if (!c.mAwoken)
				{
					c.mAwoken = true;
					Send(c, "Awake");
					c.mAwakeDone = true;
				}
				Behaviour b = c as Behaviour;
				if (b != null && b.enabled && c.mAwakeDone && !c.mEnabledCalled && !c.mDestroyed && go.activeInHierarchy)
				{
					c.mEnabledCalled = true;
					Send(c, "OnEnable");
				}
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
				if (go.activeInHierarchy) Awaken(child.gameObject);
		}

		// OnDisable for each enabled component; the objects' coroutines stop
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, null, null);
				if (!c.mEnabledCalled) continue;
				c.mEnabledCalled = false;
				Send(c, "OnDisable");
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
				Deactivate(child.gameObject);
		}

		#endregion

		#region Frame loop

		public static void RunFrame() { RunFrame(FrameTime); }
		public static void RunFrame(float frameTime)
		{
			Time.Advance(frameTime);
			Input.BeginFrame();
			GameObject[] objects = GameObject.sAll.ToArray();
			foreach (GameObject go in objects)
				foreach (Component c in go.mComponents.ToArray())
					if (c is MonoBehaviour && !c.mStarted && IsRunning(c))
					{
						c.mStarted = true;
						Send(c, "Start");
					}
			CallAll(objects, "Update");
			CallAll(objects, "LateUpdate");
			if (onTweenUpdate != null) onTweenUpdate();
			RunInvokes();
			// Coroutines resume here, after LateUpdate and the tween update. Unity resumes
			// yield-null and WaitForSeconds coroutines after Update and before LateUpdate.
			RunCoroutines();
			RunDestroys();
			SceneManager.LoadPending();
		}

		// runs frames of FrameTime until that much game time has passed
		public static void RunSeconds(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !Application.quitRequested; i++) RunFrame();
		}

		// host side: loads a scene at once (the first scene, before any frame)
		public static void LoadSceneNow(string name)
		{
			SceneManager.LoadScene(name);
			SceneManager.LoadPending();
		}

		static bool IsRunning(Component c)
		{
			return !c.mDestroyed && c.mAwakeDone && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy;
		}

		static void CallAll(GameObject[] objects, string method)
		{
			foreach (GameObject go in objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.mComponents.ToArray())
					if (c is MonoBehaviour && c.mStarted && IsRunning(c)) Send(c, method);
			}
		}

		#endregion

		#region Invoke

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			sInvokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			sInvokes.RemoveAll(e => e.owner == owner && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in sInvokes.ToArray())
			{
				if (!sInvokes.Contains(e) || e.time > Time.time) continue;
				if (e.owner == null) { sInvokes.Remove(e); continue; }
				if (e.repeat > 0f) e.time += e.repeat;
				else sInvokes.Remove(e);
				Send(e.owner, e.method);
			}
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", owner.name));
				return null;
			}
			Coroutine co = new Coroutine { mOwner = owner, mRoutine = routine };
			sCoroutines.Add(co);
			Step(co);
			return co;
		}

		// runs the routine to its next yield and notes what it waits for
		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.mRoutine.MoveNext(); }
			catch (Exception e)
			{
				exceptionCount++;
				Debug.LogException(e);
				more = false;
			}
			if (!more) { co.mDone = true; return; }
			object y = co.mRoutine.Current;
			co.mWaitingOn = null;
			co.mResumeFrame = Time.frameCount + 1;
			co.mResumeTime = 0f;
			// A yielded value of any other type, null included, just waits one frame here. In
			// Unity, WaitForEndOfFrame for instance resumes later in the same frame, and WWW or
			// AsyncOperation wait until they finish.
			if (y is WaitForSeconds) co.mResumeTime = Time.time + ((WaitForSeconds)y).mSeconds;
			else if (y is Coroutine) co.mWaitingOn = (Coroutine)y;
			else if (y is IEnumerator) co.mWaitingOn = StartCoroutine(co.mOwner, (IEnumerator)y);
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mDone) continue;
				if (co.mOwner == null) { co.mDone = true; continue; }
				if (Time.frameCount < co.mResumeFrame) continue;
				if (co.mWaitingOn != null && !co.mWaitingOn.mDone) continue;
				if (Time.time < co.mResumeTime) continue;
				Step(co);
			}
			sCoroutines.RemoveAll(co => co.mDone);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Coroutine coroutine, IEnumerator routine, string methodName = null)
		{
			foreach (Coroutine co in sCoroutines)
			{
				if ((object)co.mOwner != owner) continue;
				if (coroutine != null && co != coroutine) continue;
				if (routine != null && co.mRoutine != routine) continue;
				if (methodName != null && co.mMethodName != methodName) continue;
				co.mDone = true;
			}
		}

		#endregion

		#region Destroy

		internal static void ScheduleDestroy(Object target, float delay)
		{
			sDestroys.Add(new DestroyEntry { target = target, time = Time.time + delay });
		}

		static void RunDestroys()
		{
			foreach (DestroyEntry e in sDestroys.ToArray())
			{
				if (e.time > Time.time) continue;
				sDestroys.Remove(e);
				DestroyNow(e.target);
			}
		}

		internal static void DestroyNow(Object target)
		{
			if (target.mDestroyed) return;
			GameObject go = target as GameObject;
			Component c = target as Component;
			// Only GameObjects and components other than Transform are torn down. Any other
			// target, a Transform included, is just flagged destroyed and stays attached. Unity
			// refuses to destroy a Transform and logs an error instead.
			if (go != null)
			{
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				go.transform.DetachFromParent();
			}
			else if (c != null && !(c is Transform))
			{
				if (c.mEnabledCalled)
				{
					c.mEnabledCalled = false;
					Send(c, "OnDisable");
				}
				DestroyComponent(c);
				c.gameObject.mComponents.Remove(c);
			}
			else target.mDestroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.mAwoken) Send(c, "OnDestroy");
			c.mDestroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			CancelInvoke(mb, null);
			StopCoroutines(mb, null, null);
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray()) DestroyComponent(c);
			foreach (Transform child in go.transform.mChildren.ToArray()) DestroyTree(child.gameObject);
			go.mDestroyed = true;
			GameObject.sAll.Remove(go);
		}

		// the MonoBehaviour classes' static fields as a new run (a new process) finds them: noted at the first reset,
		// put back at each later one
		static List<KeyValuePair<FieldInfo, object>> sStatics;

		static void ResetStatics()
		{
			if (sStatics != null)
			{
				foreach (KeyValuePair<FieldInfo, object> e in sStatics) e.Key.SetValue(null, e.Value);
				return;
			}
			sStatics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type t in typeof(MonoBehaviour).Assembly.GetTypes())
				if (typeof(MonoBehaviour).IsAssignableFrom(t) && !t.ContainsGenericParameters)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) sStatics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
		}

		// host/test side: every object goes (OnDestroy sent), with pending calls, tweens and scene handlers; time and the
		// MonoBehaviours' static fields start again
		public static void Reset()
		{
			foreach (GameObject go in GameObject.sAll.ToArray())
				if (!go.mDestroyed && go.transform.parent == null) DestroyNow(go);
			sInvokes.Clear();
			sCoroutines.Clear();
			sDestroys.Clear();
			DG.Tweening.DOTween.KillAll();
			SceneManager.Reset();
			ResetStatics();
			Time.Reset();
		}

		#endregion
	}
}

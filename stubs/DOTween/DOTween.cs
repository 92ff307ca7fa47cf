// Stand-in for the DOTween tweening library (DG.Tweening; the plug-in is not available here): real tweens run by the
// engine stand-in's frame loop: DOTween.To, sequences (Append, AppendInterval, AppendCallback, Insert, InsertCallback),
// delays, loops (Restart, Yoyo, Incremental), the named eases, OnComplete/OnRewind, Kill, Restart and PlayBackwards.
// As in DOTween's safe mode, a tween whose target was destroyed stops and an error in a callback is logged, not thrown.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>
	/// Only these five eases exist here; DOTween itself offers many more, such as sine, expo,
	/// elastic and bounce curves.
	/// </summary>
	public enum Ease { Linear, InQuad, OutQuad, OutCubic, OutBack }

	public enum LoopType { Restart, Yoyo, Incremental }

	public enum RotateMode { Fast, FastBeyond360 }

	public abstract class Tween
	{
		internal float delay;
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.OutQuad;
		internal bool autoKill = true;
		/// <summary>
		/// Only DOVirtual.DelayedCall sets this here, as the stub has no SetUpdate; in DOTween,
		/// SetUpdate can make any tween ignore time scale.
		/// </summary>
		internal bool independentUpdate;
		internal UnityEngine.Object target;
		internal TweenCallback onComplete;
		internal TweenCallback onRewind;
		internal Sequence sequenceParent;

		internal bool active = true;
		internal bool playing = true;
		internal bool backwards;
		internal bool complete;
		internal bool startupDone;
		internal float delayElapsed;
		internal float position;	// time played, after the delay

		protected Tween() { DOTween.Add(this); }

		internal bool TargetDestroyed { get { return (object)target != null && target == null; } }

		internal float FullDuration { get { return delay + duration * (loops < 0 ? 1 : loops); } }

		public void Kill(bool complete = false)
		{
			if (!active) return;
			if (complete && !this.complete && loops >= 0) Goto(duration * loops);
			if (!active) return;	// completing it killed it
			active = false;
			OnKill();
		}

		public void PlayBackwards()
		{
			if (!active) return;
			backwards = true;
			playing = true;
		}

		/// <summary>
		/// Takes no arguments here; DOTween's Restart can also skip the delay or change it.
		/// </summary>
		public void Restart()
		{
			if (!active) return;
			Reset();
			if (startupDone) Apply(0f);
			playing = true;
		}

		internal virtual void Reset()
		{
			position = 0f;
			delayElapsed = 0f;
			backwards = false;
			complete = false;
		}

		internal void Update(float dt)
		{
			if (!playing) return;
			if (backwards)
			{
				position = Math.Max(0f, Math.Min(position, duration * (loops < 0 ? 1 : loops)) - dt);
				complete = false;
				Apply(position);
				if (position <= 0f)
				{
					playing = false;
					if (onRewind != null) onRewind();
				}
				return;
			}
			if (delayElapsed < delay)
			{
				delayElapsed += dt;
				if (delayElapsed < delay) return;
				dt = delayElapsed - delay;
				delayElapsed = delay;
			}
			Goto(position + dt);
		}

		// Moves to a time after the delay, completing the tween when it reaches its end
		internal void Goto(float time)
		{
			if (!startupDone)
			{
				startupDone = true;
				Startup();
			}
			bool done = loops >= 0 && time >= duration * loops;
			position = done ? duration * loops : time;
			Apply(position);
			if (!done || complete || !active) return;
			complete = true;
			playing = false;
			if (onComplete != null) onComplete();
			if (autoKill && sequenceParent == null) Kill();
		}

		internal virtual void Startup() { }
		internal abstract void Apply(float time);
		internal virtual void OnKill() { }

		// the eased position (0..1) inside the current loop, with the loop index for incremental loops
		internal float EasedPosition(float time, out int loop)
		{
			loop = 0;
			float p = 1f;
			if (duration > 0f)
			{
				loop = (int)(time / duration);
				p = time / duration - loop;
				if (loops >= 0 && loop >= loops)
				{
					loop = loops - 1;
					p = 1f;
				}
			}
			else if (loops > 0) loop = loops - 1;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
			return DOTween.Evaluate(ease, p);
		}
	}

	public class Tweener : Tween
	{
		internal Action startup;
		internal Action<float> setter;	// takes the progress: loop index (incremental loops) plus the eased position

		internal override void Startup() { if (startup != null) startup(); }

		internal override void Apply(float time)
		{
			int loop;
			float e = EasedPosition(time, out loop);
			setter(loopType == LoopType.Incremental ? loop + e : e);
		}

		internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			Tweener t = new Tweener();
			T start = default(T);
			t.duration = duration;
			t.startup = () => start = getter();
			t.setter = f => setter(lerp(start, endValue, f));
			return t;
		}
	}

	public sealed class Sequence : Tween
	{
		class Item
		{
			public float time;
			public Tween tween;
			public TweenCallback callback;
			public bool fired;
		}

		readonly List<Item> mItems = new List<Item>();
		int mLoopApplied;

		internal Sequence() { ease = Ease.Linear; }

		public Sequence Append(Tween t) { return Insert(duration, t); }
		public Sequence AppendInterval(float interval) { duration += interval; return this; }
		public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(duration, callback); }

		public Sequence Insert(float atPosition, Tween t)
		{
			DOTween.Remove(t);
			t.sequenceParent = this;
			Add(new Item { time = atPosition, tween = t });
			duration = Math.Max(duration, atPosition + t.FullDuration);
			return this;
		}

		public Sequence InsertCallback(float atPosition, TweenCallback callback)
		{
			Add(new Item { time = atPosition, callback = callback });
			duration = Math.Max(duration, atPosition);
			return this;
		}

		void Add(Item item)
		{
			int i = mItems.Count;
			while (i > 0 && mItems[i - 1].time > item.time) i--;
			mItems.Insert(i, item);
		}

		internal override void Reset()
		{
			base.Reset();
			mLoopApplied = 0;
			ResetItems();
		}

		void ResetItems()
		{
			foreach (Item item in mItems)
			{
				item.fired = false;
				if (item.tween != null) item.tween.Reset();
			}
		}

		internal override void Apply(float time)
		{
			int loop = duration > 0f ? (int)(time / duration) : 0;
			if (loops >= 0 && loop >= loops) loop = loops - 1;
			if (loop != mLoopApplied)
			{
				mLoopApplied = loop;
				ResetItems();
			}
			float local = time - loop * duration;
			foreach (Item item in mItems.ToArray())
			{
				if (!active) return;
				float t = local - item.time;
				if (t < 0f) continue;
				if (item.callback != null)
				{
					if (item.fired) continue;
					item.fired = true;
					item.callback();
				}
				else if (!item.tween.complete && item.tween.active && !item.tween.TargetDestroyed && t >= item.tween.delay)
				{
					item.tween.Goto(t - item.tween.delay);
				}
			}
		}

		internal override void OnKill()
		{
			foreach (Item item in mItems)
				if (item.tween != null) item.tween.Kill();
		}
	}

	public static class DOTween
	{
		static List<Tween> sTweens = new List<Tween>();
		static bool sHooked;

		/// <summary>
		/// Takes no options and returns nothing here, while DOTween's Init accepts recycling,
		/// safe-mode and log settings and returns an object for further setup.
		/// </summary>
		public static void Init()
		{
			Hook();
		}

		static void Hook()
		{
			if (sHooked) return;
			sHooked = true;
			UnityEngine.EngineLoop.onTweenUpdate += () => ManualUpdate(UnityEngine.Time.deltaTime, UnityEngine.Time.unscaledDeltaTime);
		}

		internal static void Add(Tween t)
		{
			Hook();
			sTweens.Add(t);
		}

		internal static void Remove(Tween t) { sTweens.Remove(t); }

		public static int KillAll(bool complete = false)
		{
			Tween[] all = sTweens.ToArray();
			foreach (Tween t in all) t.Kill(complete);
			return all.Length;
		}

		// The frame loop's tween step: top-level tweens and sequences advance by the frame's time
		public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
		{
			// Every active tween advances here, and the frame loop calls this method; DOTween's
			// ManualUpdate moves only tweens set to UpdateType.Manual and drives the others
			// itself.
			foreach (Tween t in sTweens.ToArray())
			{
				if (!t.active) continue;
				if (t.TargetDestroyed)
				{
					t.Kill();
					continue;
				}
				try
				{
					t.Update(t.independentUpdate ? unscaledDeltaTime : deltaTime);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogWarning("DOTween: an error inside a tween or its callback was caught: " + e);
				}
			}
			sTweens.RemoveAll(t => !t.active);
		}

		public static Sequence Sequence() { return new Sequence(); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Tweener.Make(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f);
		}

		public static Tweener To(DOGetter<UnityEngine.Vector3> getter, DOSetter<UnityEngine.Vector3> setter, UnityEngine.Vector3 endValue, float duration)
		{
			return Tweener.Make(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f);
		}

		public static Tweener To(DOGetter<UnityEngine.Color> getter, DOSetter<UnityEngine.Color> setter, UnityEngine.Color endValue, float duration)
		{
			return Tweener.Make(getter, setter, endValue, duration,
				(a, b, f) => new UnityEngine.Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f));
		}

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InQuad: return t * t;
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
				case Ease.OutBack: const float s = 1.70158f; t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
			}
			return t;
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			Sequence s = DOTween.Sequence().AppendInterval(delay);
			s.onComplete = callback;
			s.independentUpdate = ignoreTimeScale;
			return s;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loopType = loopType;
			return t.SetLoops(loops);
		}
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { t.onRewind = action; return t; }
	}
}

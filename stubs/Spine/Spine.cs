// Stand-in for the Spine runtime (Spine and Spine.Unity, skeletal animation not available here): records the
// animation set on each track; each animation runs a nominal time in the frame loop, then raises
// Complete (once, or at the end of every loop when looping).
using System.Collections.Generic;

namespace Spine {
	public class TrackEntry {
		public readonly string animationName;
		public readonly bool loop;
		public float time;
		internal int loopCount;

		internal TrackEntry(string animationName, bool loop) {
			this.animationName = animationName;
			this.loop = loop;
		}
	}

	public class AnimationState {
		public const float NOMINAL_DURATION_S = 1f;

		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
		public event CompleteDelegate Complete;

		readonly List<TrackEntry> mTracks = new List<TrackEntry>();

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
			while (mTracks.Count <= trackIndex) mTracks.Add(null);
			return mTracks[trackIndex] = new TrackEntry(animationName, loop);
		}

		public TrackEntry GetCurrent(int trackIndex) {
			return trackIndex < mTracks.Count ? mTracks[trackIndex] : null;
		}

		public void Update(float delta) {
			for (int i = 0; i < mTracks.Count; i++) {
				TrackEntry entry = mTracks[i];
				if (entry == null) continue;
				float before = entry.time;
				entry.time += delta;
				if (before >= NOMINAL_DURATION_S || entry.time < NOMINAL_DURATION_S) continue;
				if (entry.loop) entry.time -= NOMINAL_DURATION_S;
				entry.loopCount++;
				if (Complete != null) Complete(this, i, entry.loopCount);
			}
		}
	}

	// Nothing is drawn here, so a skin or pose has nothing to change.
	public class Skeleton {
		public void SetSkin(string skinName) { }

		public void SetToSetupPose() { }
	}
}

namespace Spine.Unity {
	public class SkeletonAnimation : UnityEngine.MonoBehaviour {
		// the inspector's starting animation, set on track 0 when the component wakes
		[UnityEngine.SerializeField] string _animationName;
		public bool loop;

		Spine.AnimationState mState;
		Skeleton mSkeleton;

		public Spine.AnimationState state { get { return mState ?? (mState = new Spine.AnimationState()); } }
		public Skeleton skeleton { get { return mSkeleton ?? (mSkeleton = new Skeleton()); } }

		void Awake() {
			mState = new Spine.AnimationState();
			mSkeleton = new Skeleton();
			if (!string.IsNullOrEmpty(_animationName)) mState.SetAnimation(0, _animationName, loop);
		}

		void Update() {
			state.Update(UnityEngine.Time.deltaTime);
		}
	}
}

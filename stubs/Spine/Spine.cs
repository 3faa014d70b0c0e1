// Stand-in for the Spine runtime (spine-csharp `Spine` and spine-unity `Spine.Unity`, 3.x era):
// a SkeletonAnimation component whose AnimationState records, per track, the animation that is set
// or queued (after its delay, on the engine's game time). No skeleton is posed or drawn.
// SkeletonAnimation is also declared in the global namespace, since much of the game names it
// without `using Spine.Unity`; scenes add that global type.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class TrackEntry
	{
		internal string name;
		internal bool loop;
		internal float start;

		public override string ToString ()
		{
			return name;
		}
	}

	public class AnimationState
	{
		private readonly Dictionary<int, List<TrackEntry>> tracks = new Dictionary<int, List<TrackEntry>> ();

		/// <summary>Plays the animation on the track now, dropping what was playing or queued there.</summary>
		public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop)
		{
			Track (trackIndex).Clear ();
			return Queue (trackIndex, animationName, loop, Time.time);
		}

		/// <summary>Queues the animation to start delay seconds after the previous entry of the track started.</summary>
		public TrackEntry AddAnimation (int trackIndex, string animationName, bool loop, float delay)
		{
			List<TrackEntry> track = Track (trackIndex);
			float start = track.Count == 0 ? Time.time + delay : Math.Max (Time.time, track [track.Count - 1].start + delay);
			return Queue (trackIndex, animationName, loop, start);
		}

		private TrackEntry Queue (int trackIndex, string animationName, bool loop, float start)
		{
			TrackEntry entry = new TrackEntry { name = animationName, loop = loop, start = start };
			Track (trackIndex).Add (entry);
			return entry;
		}

		private List<TrackEntry> Track (int trackIndex)
		{
			List<TrackEntry> track;
			if (!tracks.TryGetValue (trackIndex, out track))
				tracks [trackIndex] = track = new List<TrackEntry> ();
			return track;
		}
	}

	public class Skeleton
	{
	}

	public class SkeletonRenderer : MonoBehaviour
	{
	}
}

namespace Spine.Unity
{
	/// <summary>Abstract here so that scenes add the global SkeletonAnimation, which every spelling finds.</summary>
	public abstract class SkeletonAnimation : SkeletonRenderer
	{
		[NonSerialized] public AnimationState state = new AnimationState ();
		public bool loop;
		[SerializeField] private string animationName;

		public string AnimationName {
			get { return animationName; }
			set { animationName = value; }
		}

		void Awake ()
		{
			// The real component requires a MeshRenderer (sorting is set on it).
			if (GetComponent<Renderer> () == null)
				gameObject.AddComponent<MeshRenderer> ();
			PlayStartAnimation ();
		}

		/// <summary>Starts over with a fresh state, playing AnimationName on track 0 if it is set.</summary>
		public void Reset ()
		{
			state = new AnimationState ();
			PlayStartAnimation ();
		}

		private void PlayStartAnimation ()
		{
			if (!string.IsNullOrEmpty (animationName))
				state.SetAnimation (0, animationName, loop);
		}
	}
}

public class SkeletonAnimation : Spine.Unity.SkeletonAnimation
{
}

public class SkeletonUtilityBone : MonoBehaviour
{
	public string boneName;
}

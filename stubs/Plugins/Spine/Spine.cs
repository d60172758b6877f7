// Stands in for the Spine runtime (namespace Spine): skeleton data, skeletons, slots, bones, animations and the
// animation state with its track entries. No skeleton file is read: the data is a blank placeholder that makes a slot
// (with its bone) or an animation the first time a name is asked for; a made animation lasts DEFAULT_DURATION seconds
// until the start or a test sets its Duration. The animation state keeps its tracks and raises Start when an animation
// is set; an entry raises End when another replaces it and Complete as each pass ends (AnimationState.Update), so
// code that waits on an animation goes on.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class SkeletonData
	{
		public const float DEFAULT_DURATION = 1f;

		private readonly Dictionary<string, SlotData> m_slots = new Dictionary<string, SlotData>();
		private readonly Dictionary<string, Animation> m_animations = new Dictionary<string, Animation>();

		public SlotData FindSlot(string slotName)
		{
			if (slotName == null)
				throw new ArgumentNullException(nameof(slotName));
			if (!m_slots.TryGetValue(slotName, out var l_slot))
				m_slots[slotName] = l_slot = new SlotData(slotName, new BoneData(slotName));
			return l_slot;
		}

		public Animation FindAnimation(string animationName)
		{
			if (animationName == null)
				throw new ArgumentNullException(nameof(animationName));
			if (!m_animations.TryGetValue(animationName, out var l_animation))
				m_animations[animationName] = l_animation = new Animation(animationName, DEFAULT_DURATION);
			return l_animation;
		}
	}

	public class BoneData
	{
		internal BoneData(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	/// <summary>The setup colour of a slot, shared by every skeleton made from the same data.</summary>
	public class SlotData
	{
		internal SlotData(string name, BoneData boneData)
		{
			Name = name;
			BoneData = boneData;
		}

		public string Name { get; }
		public BoneData BoneData { get; }
		public float R { get; set; } = 1f;
		public float G { get; set; } = 1f;
		public float B { get; set; } = 1f;
		public float A { get; set; } = 1f;
	}

	public class Bone
	{
		internal Bone(BoneData data)
		{
			Data = data;
		}

		public BoneData Data { get; }
	}

	public class Slot
	{
		internal Slot(SlotData data, Bone bone)
		{
			Data = data;
			Bone = bone;
			SetToSetupPose();
		}

		public SlotData Data { get; }
		public Bone Bone { get; }
		public float R { get; set; }
		public float G { get; set; }
		public float B { get; set; }
		public float A { get; set; }

		public void SetColor(UnityEngine.Color color)
		{
			R = color.r;
			G = color.g;
			B = color.b;
			A = color.a;
		}

		public void SetToSetupPose()
		{
			R = Data.R;
			G = Data.G;
			B = Data.B;
			A = Data.A;
		}
	}

	public class Skeleton
	{
		private readonly Dictionary<string, Slot> m_slots = new Dictionary<string, Slot>();

		public Skeleton(SkeletonData data)
		{
			Data = data;
		}

		public SkeletonData Data { get; }
		public string SkinName { get; internal set; }
		public float R { get; set; } = 1f;
		public float G { get; set; } = 1f;
		public float B { get; set; } = 1f;
		public float A { get; set; } = 1f;

		public Slot FindSlot(string slotName)
		{
			if (!m_slots.TryGetValue(slotName, out var l_slot))
			{
				var l_data = Data.FindSlot(slotName);
				m_slots[slotName] = l_slot = new Slot(l_data, new Bone(l_data.BoneData));
			}
			return l_slot;
		}

		public void SetColor(UnityEngine.Color color)
		{
			R = color.r;
			G = color.g;
			B = color.b;
			A = color.a;
		}

		/// <summary>Puts every slot back to its setup colour.</summary>
		public void SetToSetupPose()
		{
			foreach (var l_slot in m_slots.Values)
				l_slot.SetToSetupPose();
		}
	}

	public class Animation
	{
		internal Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}

		public string Name { get; }
		public float Duration { get; set; }

		public string name
		{
			get { return Name; }
		}

		public float duration
		{
			get { return Duration; }
		}
	}

	public delegate void TrackEntryDelegate(TrackEntry trackEntry);

	public class TrackEntry
	{
		private readonly AnimationState m_state;
		private int m_completions;

		internal TrackEntry(AnimationState state, int trackIndex, Animation animation, bool loop)
		{
			m_state = state;
			TrackIndex = trackIndex;
			Animation = animation;
			Loop = loop;
		}

		public event TrackEntryDelegate End;
		public event TrackEntryDelegate Complete;

		public int TrackIndex { get; }
		public Animation Animation { get; }
		public bool Loop { get; set; }
		public float TimeScale { get; set; } = 1f;
		public float TrackTime { get; set; }

		public float timeScale
		{
			get { return TimeScale; }
			set { TimeScale = value; }
		}

		/// <summary>True once the animation has played to its end at least once.</summary>
		public bool IsComplete
		{
			get { return TrackTime >= Animation.Duration; }
		}

		/// <summary>Raises Complete now.</summary>
		public void OnComplete()
		{
			Complete?.Invoke(this);
		}

		internal void Advance(float deltaTime)
		{
			TrackTime += deltaTime * TimeScale;
			var l_duration = Animation.Duration;
			if (l_duration <= 0f)
			{
				if (m_completions++ == 0)
					OnComplete();
				return;
			}
			var l_completions = (int)(TrackTime / l_duration);
			if (!Loop)
				l_completions = Math.Min(l_completions, 1);
			while (m_completions < l_completions)
			{
				m_completions++;
				OnComplete();
				if (m_state.GetCurrent(TrackIndex) != this)
					return;
			}
		}

		internal void RaiseEnd()
		{
			End?.Invoke(this);
		}
	}

	public class AnimationState
	{
		private readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

		public AnimationState(SkeletonData data)
		{
			Data = data;
		}

		public SkeletonData Data { get; }
		public float TimeScale { get; set; } = 1f;

		public event TrackEntryDelegate Start;

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
		}

		/// <summary>Ends what plays on the track and starts the animation from its beginning.</summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			var l_entry = new TrackEntry(this, trackIndex, Data.FindAnimation(animationName), loop);
			while (m_tracks.Count <= trackIndex)
				m_tracks.Add(null);
			var l_previous = m_tracks[trackIndex];
			m_tracks[trackIndex] = l_entry;
			l_previous?.RaiseEnd();
			Start?.Invoke(l_entry);
			return l_entry;
		}

		/// <summary>Moves every track on by the time passed; completions fire as each pass ends.</summary>
		public void Update(float deltaTime)
		{
			for (var i = 0; i < m_tracks.Count; i++)
				m_tracks[i]?.Advance(deltaTime * TimeScale);
		}

	}
}

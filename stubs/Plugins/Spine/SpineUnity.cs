// Stands in for the Spine runtime's Unity side (namespace Spine.Unity): the skeleton data asset, the SkeletonAnimation
// behaviour (its Update moves the animation state with Time.deltaTime), ISkeletonComponent and the inspector
// attributes. A SkeletonAnimation without a data asset gets a blank placeholder one (see Spine.SkeletonData).
using System;
using UnityEngine;

namespace Spine.Unity
{
	public interface ISkeletonComponent
	{
		Skeleton Skeleton { get; }
	}

	public class SkeletonDataAsset : ScriptableObject
	{
		private SkeletonData m_data;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			return m_data ?? (m_data = new SkeletonData());
		}
	}

	public class SkeletonAnimation : MonoBehaviour, ISkeletonComponent
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string initialSkinName = "default";
		public float timeScale = 1f;

		private Skeleton m_skeleton;
		private AnimationState m_state;
		private string m_animationName;

		public Skeleton skeleton
		{
			get
			{
				if (m_skeleton == null)
					Initialize(false);
				return m_skeleton;
			}
		}

		public Skeleton Skeleton
		{
			get { return skeleton; }
		}

		public AnimationState AnimationState
		{
			get
			{
				if (m_state == null)
					Initialize(false);
				return m_state;
			}
		}

		public AnimationState state
		{
			get { return AnimationState; }
		}

		/// <summary>The animation on track 0; setting it starts that animation, looping (and Initialize starts it again).</summary>
		public string AnimationName
		{
			get { return AnimationState.GetCurrent(0)?.Animation.Name; }
			set
			{
				if (value != AnimationName)
				{
					m_animationName = value;
					AnimationState.SetAnimation(0, value, true);
				}
			}
		}

		/// <summary>Builds the skeleton and its animation state from the data asset (again, when overwrite is true),
		/// playing the animation it was given.</summary>
		public void Initialize(bool overwrite)
		{
			if (m_skeleton != null && !overwrite)
				return;
			if (skeletonDataAsset == null)
				skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
			var l_data = skeletonDataAsset.GetSkeletonData(false);
			m_skeleton = new Skeleton(l_data) { SkinName = initialSkinName };
			m_state = new AnimationState(l_data);
			if (!string.IsNullOrEmpty(m_animationName))
				m_state.SetAnimation(0, m_animationName, true);
		}

		protected virtual void Awake()
		{
			Initialize(false);
		}

		protected virtual void Update()
		{
			AnimationState.Update(Time.deltaTime * timeScale);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpineAnimation : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpineSlot : Attribute
	{
	}
}

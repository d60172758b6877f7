/*
 * Prepares the Spine skeleton for a contender. Start looks up a named slot and, when the
 * contender's info carries visualization data, has SkeletonObjects apply its skeleton type and
 * skin. The contender's ContenderInfo must already be set when Start runs.
 */
using Core;
using Core.Attributes;
using Legacy.TeamsAndContenders;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class ContenderSkeleton : CoreBehaviour
	{
		const string HAND_RIGHT_NAME = "TOP_reka_prawa";
		const string HAND_RIGHT_ATTACK_NAME = "SCINA_07_reka_prawa";

		[SerializeField]
		private SkeletonAnimation _skeleton;

		[Get]
		private ContenderScript _contender;

		[Find]
		private SkeletonObjects _skeletonObjects;

		Slot _rightHandSlot;
		private Bone _rightHandBone;

		private void Start()
		{
			_rightHandSlot = _skeleton.skeleton.FindSlot(HAND_RIGHT_NAME);
			_rightHandBone = _rightHandSlot.Bone;
			
			if (_contender.ContenderInfo.Info.ContenderVisualization != null)
			{
				var visualizationInfo = _contender.ContenderInfo.Info.ContenderVisualization;
				_skeletonObjects.SetSkeletonFromEnum(_skeleton, visualizationInfo.SkieletonType, visualizationInfo.Skin);
			}
		}
		

		public Vector3 GetRightHandPosition()
		{
			// The position comes from the contender's transform, not from a bone, with fixed
			// offsets mirrored by court side. Example: at (1, 0, 2) on the lower team it returns
			// (1.4, 0, 2.48); on the upper team it returns (0.6, 0, 1.52).
			var result = _contender.transform.position;
			var isTeamUp = _contender.TeamScript.IsTeamUp;
			result.x += isTeamUp ? -0.4f : +0.4f;
			result.z += isTeamUp ? -0.48f : +0.48f;
			return result;
		}
	}
}

/*
 * Paints a contender's Spine skeleton in its team uniform and personal hair colour. Init stores
 * the contender. Each UpdateCostume call then looks up the named slots on the current skeleton and
 * writes colours from the team's uniform. It uses the libero set when the contender's position is
 * LIBERO.
 */
using Saveable;
using Spine;
using Spine.Unity;
using TeamsAndContenders.Single;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class ContenderCostume : MonoBehaviour
    {
        [SerializeField] private SkeletonAnimation _skeletonAnimation = null;

        private Spine.Slot _leftArm;
        private Spine.Slot _rightArm;
        private Spine.Slot _pants;
        private Spine.Slot _shirt;
        private Spine.Slot _hair;

        private ContenderScript _contender = null;

        public void Init(ContenderScript contender)
        {
            _contender = contender;
        }

        public void UpdateCostume()
        {
            // An inactive object is skipped entirely, so colours apply only on a call made while
            // it is active.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            Spine.Skeleton skeleton = _skeletonAnimation.skeleton;
            // Slots are looked up on every call rather than kept from an earlier skeleton.
            InitSlots(skeleton);

            TeamUniformColors teamUniformColors = _contender.TeamScript.TeamInfo.Team.Colors;
            ContenderInfoVisualization contenderVisual = _contender.ContenderInfo.Info.ContenderVisualization;
            bool isLibero = (_contender.ContenderInfo.Info.Position == ContenderPositionName.LIBERO);

            // Each colour goes both to the slot's shared data and to the live slot, so it holds
            // now and also after the slot is reset to its setup pose.
            SetColorOnSlotData(_shirt.Data, isLibero ? teamUniformColors.LiberoShirt : teamUniformColors.Shirt);
            _shirt.SetColor(isLibero ? teamUniformColors.LiberoShirt : teamUniformColors.Shirt);

            SetColorOnSlotData(_pants.Data, isLibero ? teamUniformColors.LiberoPants : teamUniformColors.Pants);
            _pants.SetColor(isLibero ? teamUniformColors.LiberoPants : teamUniformColors.Pants);

            SetColorOnSlotData(_leftArm.Data, isLibero ? teamUniformColors.LiberoArms : teamUniformColors.Arms);
            _leftArm.SetColor(isLibero ? teamUniformColors.LiberoArms : teamUniformColors.Arms);

            SetColorOnSlotData(_rightArm.Data, isLibero ? teamUniformColors.LiberoArms : teamUniformColors.Arms);
            _rightArm.SetColor(isLibero ? teamUniformColors.LiberoArms : teamUniformColors.Arms);

            // Hair is coloured only when visual data exists, and only on the slot data, not on the
            // live slot.
            if (contenderVisual != null)
            {
                _hair = skeleton.FindSlot("TOP_head");
                SetColorOnSlotData(_hair.Data, contenderVisual.Hair);
            }
        }

        /// <summary>
        /// Copies the colour into the slot data one RGBA channel at a time.
        /// </summary>
        private void SetColorOnSlotData(SlotData slot, Color color)
        {
            slot.R = color.r;
            slot.G = color.g;
            slot.B = color.b;
            slot.A = color.a;
        }

        private void InitSlots(Skeleton skeleton)
        {
            _leftArm = skeleton.FindSlot("KOLOR_ramie_lewe");
            _rightArm = skeleton.FindSlot("KOLOR_ramie_prawe");
            _pants = skeleton.FindSlot("KOLOR_spodenki");
            _shirt = skeleton.FindSlot("KOLOR_koszulka");
            _hair = skeleton.FindSlot("TOP_head");
        }
    }
}

/*
 * Colors a Spine skeleton once at Start. The whole skeleton gets skeletonColor, then each listed
 * slot that is found by name gets its own color.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity.Prototyping
{
    public class SkeletonColorInitialize : MonoBehaviour
    {
        public Color skeletonColor = Color.white;

        [System.Serializable]
        public class SlotSettings
        {
            [SpineSlot]
            public string slot = string.Empty;

            public Color color = Color.white;
        }

        public List<SlotSettings> slotSettings = new List<SlotSettings>();

        void Start()
        {
            ApplySettings();
        }

        void ApplySettings()
        {
            var component = GetComponent<ISkeletonComponent>();
            // Nothing happens if no ISkeletonComponent is on the same GameObject.
            if (component != null)
            {
                Skeleton skeleton = component.Skeleton;
                skeleton.SetColor(skeletonColor);

                foreach (SlotSettings setting in slotSettings)
                {
                    // Names that match no slot are skipped. Entries are applied in list order, so
                    // if a slot is listed twice, the later entry's color wins.
                    Slot slot = skeleton.FindSlot(setting.slot);
                    if (slot != null)
                        slot.SetColor(setting.color);
                }
            }
        }
    }
}

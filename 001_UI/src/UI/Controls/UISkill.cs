/*
 * Shows a skill level as a row of star images, enabling the first skillLevel stars and tinting
 * every star white.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Controls
{
    public class UISkill : MonoBehaviour
    {
        protected int SkillLevel { get; private set; }

        [SerializeField]
        public Sprite _starDisableSprite;
        [SerializeField]
        public Sprite _starEnableSprite;
        [SerializeField]
        public Image[] _stars;

        public void SetSkillLevel(int skillLevel)
        {
            SkillLevel = skillLevel;
            for (int i = 0; i < _stars.Length; i++)
            {
                _stars[i].color = Color.white;
                // With five stars and level 2, indices 0 and 1 are enabled; a level of zero or
                // below enables none.
                _stars[i].sprite = i < skillLevel
                    ? _starEnableSprite
                    : _starDisableSprite;
            }
        }
    }
}

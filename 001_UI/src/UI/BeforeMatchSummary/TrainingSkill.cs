/*
 * Extends a skill star row so that training gains are drawn as extra stars after the base level.
 * It can also highlight a random star and animate one star with a zoom. SetTrainingSkillLevel
 * remembers the training amount so that ResetSkill can redraw the row after a highlight.
 */
using Core.Collections;
using UI.Controls;
using UnityEngine;
using UnityEngine.UI;

namespace UI.BeforeMatchSummary
{
    public class TrainingSkill : UISkill
    {
        [SerializeField] private Sprite _starTrainingSprite;
        [SerializeField] private Sprite _starTrainingGameSprite;

        private int _trainingLevel;

        public void SetTrainingSkillLevel(int baseLevel, int trainingLevel)
        {
            SetSkillLevel(baseLevel);

            _trainingLevel = trainingLevel;

            if (trainingLevel > 0)
            {
                // Stars from baseLevel up to one before baseLevel + trainingLevel get the training
                // sprite. For example, base 3 with training 2 marks stars 3 and 4. The sum must
                // not exceed the number of stars, or the indexing throws.
                for (int i = baseLevel; i < baseLevel + trainingLevel; i++)
                {
                    _stars[i].sprite = _starTrainingSprite;
                }
            }
        }

        public int HighlightRandomLevel()
        {
            // The chosen index is returned so that a caller can pass it to ZoomStarOnPosition.
            int index = CollectionsExtension.Random.Range(0, _stars.Length);
            
            _stars[index].sprite = _starTrainingGameSprite;

            return index;
        }

        public void ZoomStarOnPosition(int position, System.Action<AbstractGoTween> onComplete)
        {
            Image star = _stars[position];

            var targetScale = new Vector3(1.5f, 1.5f, 1);
            var baseScale = new Vector3(1, 1, 1);

            var configZoom = new GoTweenConfig();
            configZoom.vector3Prop("localScale", targetScale);
            configZoom.setEaseType(GoEaseType.SineIn);
            var tweenZoom = new GoTween(star.gameObject.transform, 0.3f, configZoom);

            var configUnzoom = new GoTweenConfig();
            configUnzoom.vector3Prop("localScale", baseScale);
            configUnzoom.setEaseType(GoEaseType.SineOut);
            var tweenUnzoom = new GoTween(star.gameObject.transform, 0.3f, configUnzoom);

            // The chain scales the star up to 1.5 over 0.3 s and back to 1 over another 0.3 s.
            // onComplete fires after both steps.
            var chain = new GoTweenChain();
            chain.append(tweenZoom).append(tweenUnzoom);
            chain.setOnCompleteHandler(onComplete);

            chain.play();
        }

        public void ResetSkill()
        {
            // Redraws from the current skill level and the stored training amount, which replaces
            // any highlight sprite.
            SetTrainingSkillLevel(SkillLevel, _trainingLevel);
        }
    }
}

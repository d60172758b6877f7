/*
 * A ChangePlayerObj variant that also paints the contender's shirt, arms and pants in team
 * colours. During an exchange it fades the costume and background out, then recolours them for the
 * new contender. Init lets the base set up and then colours the costume. PrepareAnimateExchange
 * adds the fade tweens to the base class's PlayerAnimFlow. When the shirt fade finishes, a second
 * flow held in _changeCostumeAnim recolours the images. That flow is stopped before it is rebuilt
 * and when the object is disposed.
 */
using Core.Attributes;
using Saveable;
using TeamsAndContenders.Single;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Legacy.TeamsAndContenders
{
    public class ChangeStadiumPlayerObj : ChangePlayerObj
    {
        [SerializeField]
        public Image PlayerArms;

        [SerializeField]
        public Image PlayerPants;

        [SerializeField]
        public Image PlayerShirt;

        [SerializeField]
        public Image PlayerBackground;

        /// <summary>
        /// The field: target places the injection attribute on the compiler-generated backing field
        /// of this get-only override.
        /// </summary>
        [field: CoreInject]
        protected override GameTranslator GameTranslator { get; }
        /// <summary>
        /// Second-phase recolour flow. It is non-null only while it runs, and is cleared on
        /// completion or by StopChangeCostumeAnim.
        /// </summary>
        private GoTweenFlow _changeCostumeAnim;

        public override ContenderInfo Init(ContenderChangeDataInfo contenderChangeInfo, PlayerChangesScript changesScript)
        {
            ContenderInfo contenderInfo = base.Init(contenderChangeInfo, changesScript);
            SetPlayerCostume(contenderInfo);
            return contenderInfo;
        }

        void SetPlayerCostume(ContenderInfo contenderInfo)
        {
            // Colours are looked up by the contender's Position in the current team's data.
            var team = Manager.Team.TeamInfo.Team;
            SetShirtColor(team.GetContenderShirtColor(contenderInfo.Position));
            SetArmsColor(team.GetContenderArmsColor(contenderInfo.Position));
            SetPantsColor(team.GetContenderPantsColor(contenderInfo.Position));
        }

        public void SetPantsColor(Color color)
        {
            PlayerPants.color = color;
        }

        public void SetArmsColor(Color color)
        {
            PlayerArms.color = color;
        }

        public void SetShirtColor(Color color)
        {
            PlayerShirt.color = color;
        }

        public override void PrepareAnimateExchange(ContenderInfo contenderInfo, bool fromContender)
        {
            // The base preparation runs first; the fade tweens below are then added to the same
            // PlayerAnimFlow.
            base.PrepareAnimateExchange(contenderInfo, fromContender);
            //Prepare Change Costume Anim
            Color pantsColor = PlayerPants.color;
            Color armsColor = PlayerArms.color;
            Color shirtColor = PlayerShirt.color;
            Color backgroundColor = PlayerBackground.color;
            pantsColor.a = armsColor.a = shirtColor.a = backgroundColor.a = 1;
            // Color is a struct, so each target is a copy that keeps its image's RGB. Only alpha
            // is set to 0, so the tweens fade out without shifting hue.
            var pantsTransparentColor = pantsColor;
            var armsTransparentColor = armsColor;
            var shirtTransparentColor = shirtColor;
            var backgroundTransparentColor = backgroundColor;
            pantsTransparentColor.a = armsTransparentColor.a = shirtTransparentColor.a = backgroundTransparentColor.a = 0;
            // The background fades in 0.2 s and the costume parts in 0.3 s, so the background
            // clears first.
            var changeBackgroundColorAnim = new GoTween(PlayerBackground, 0.2f, new GoTweenConfig().colorProp("color", backgroundTransparentColor).setEaseType(GoEaseType.SineOut));
            var changePantsColorAnim = new GoTween(PlayerPants, 0.3f, new GoTweenConfig().colorProp("color", pantsTransparentColor).setEaseType(GoEaseType.SineOut));
            var changeArmsColorAnim = new GoTween(PlayerArms, 0.3f, new GoTweenConfig().colorProp("color", armsTransparentColor).setEaseType(GoEaseType.SineOut));
            var changeShirtColorAnim = new GoTween(PlayerShirt, 0.3f, new GoTweenConfig().colorProp("color", shirtTransparentColor).setEaseType(GoEaseType.SineOut));
            // The recolour phase is chained to the end of the shirt fade.
            changeShirtColorAnim.setOnCompleteHandler((x) =>
            {
                PrepareAndPlayChangeCostumeAnim(contenderInfo, fromContender);
            });
            // The leaving side starts fading at once; the other side starts 0.3 s later and
            // finishes its fade at 0.6 s.
            float time = fromContender ? 0 : 0.3f;
            PlayerAnimFlow.insert(time, changeBackgroundColorAnim);
            PlayerAnimFlow.insert(time, changePantsColorAnim);
            PlayerAnimFlow.insert(time, changeArmsColorAnim);
            PlayerAnimFlow.insert(time, changeShirtColorAnim);
            // Unscaled time keeps the fade running at normal speed whatever Time.timeScale is.
            PlayerAnimFlow.useUnscaledTime(true);
        }

        private void PrepareAndPlayChangeCostumeAnim(ContenderInfo contenderInfo, bool fromContender)
        {
            // Any earlier recolour flow is stopped before the field is replaced, so two flows
            // never drive the same images.
            StopChangeCostumeAnim();
            var team = Manager.Team.TeamInfo.Team;
            Color newPantsColor = team.GetContenderPantsColor(contenderInfo.Position);
            Color newArmsColor = team.GetContenderArmsColor(contenderInfo.Position);
            Color newShirtColor = team.GetContenderShirtColor(contenderInfo.Position);
            // The background was faded to transparent in the first phase; its colour is taken from
            // there and brought back to full opacity.
            var backgroundColor = PlayerBackground.color; //Gets from prev phase
            backgroundColor.a = 1;

            var changePantsColorAnim = new GoTween(PlayerPants, 0.2f, new GoTweenConfig().colorProp("color", newPantsColor).setEaseType(GoEaseType.SineIn));
            var changeArmsColorAnim = new GoTween(PlayerArms, 0.2f, new GoTweenConfig().colorProp("color", newArmsColor).setEaseType(GoEaseType.SineIn));
            var changeShirtColorAnim = new GoTween(PlayerShirt, 0.2f, new GoTweenConfig().colorProp("color", newShirtColor).setEaseType(GoEaseType.SineIn));
            var changeBackgroundColorAnim = new GoTween(PlayerBackground, 0.3f, new GoTweenConfig().colorProp("color", backgroundColor).setEaseType(GoEaseType.SineIn));

            _changeCostumeAnim = new GoTweenFlow();
            // The delay is applied again in this phase. On the leaving side the recolour runs from
            // 0.3 s to 0.5 s and the background returns by 0.6 s. On the other side the recolour
            // runs from 0.9 s to 1.1 s and the background returns by 1.2 s.
            float time = fromContender ? 0 : 0.3f;
            _changeCostumeAnim.insert(time, changePantsColorAnim);
            _changeCostumeAnim.insert(time, changeArmsColorAnim);
            _changeCostumeAnim.insert(time, changeShirtColorAnim);
            _changeCostumeAnim.insert(time, changeBackgroundColorAnim);
            _changeCostumeAnim.useUnscaledTime(true);
            // Clearing the field on completion means StopChangeCostumeAnim later leaves a finished
            // flow alone.
            _changeCostumeAnim.setOnCompleteHandler((x) =>
            {
                _changeCostumeAnim = null;
            });

            _changeCostumeAnim.play();
        }

        protected override void BeforeDispose()
        {
            base.BeforeDispose();
            // A recolour still running would otherwise keep tweening images of a disposed object.
            StopChangeCostumeAnim();
        }

        private void StopChangeCostumeAnim()
        {
            // The null check lets this run repeatedly, both from the rebuild path and from
            // disposal.
            if (_changeCostumeAnim != null)
            {
                _changeCostumeAnim.pause();
                _changeCostumeAnim.destroy();
                _changeCostumeAnim = null;
            }
        }
    }
}

/*
 * A stadium slot that adds kit images tinted by the team's colours for the contender's nominal
 * position, plus a background image. It extends the base exchange animation by fading the kit and
 * background out, recomputing the kit colours for the new contender, and fading them back in on
 * the same timeline as the text.
 */
using TeamsAndContenders.Single;
using UnityEngine;
using UnityEngine.UI;

namespace UI.StartingLineUp
{
    public class LineUpStadiumPlayerObj : LineUpPlayerObj
    {
        [SerializeField] private Image _playerArms;
        [SerializeField] private Image _playerPants;
        [SerializeField] private Image _playerShirt;
        [SerializeField] private Image _playerBackground;

        private Saveable.GameSaveTeamInfo _teamInfo;

        public override void Init(Saveable.GameSaveTeamInfo team, LineUpExchangeManager exchangeManager, GameTranslator gameTranslator)
        {
            // base.Init runs first because it assigns ContenderInfo, which the kit colour lookups
            // read.
            base.Init(team, exchangeManager, gameTranslator);
            _teamInfo = team;
            _playerShirt.color = _teamInfo.Team.GetContenderShirtColor(ContenderInfo.Info.Position);
            _playerArms.color = _teamInfo.Team.GetContenderArmsColor(ContenderInfo.Info.Position);
            _playerPants.color = _teamInfo.Team.GetContenderPantsColor(ContenderInfo.Info.Position);
        }

        public override void PrepareAnimateExchange(bool fromContender, GameTranslator gameTranslator)
        {
            base.PrepareAnimateExchange(fromContender, gameTranslator);
            // base.PrepareAnimateExchange has already created AnimationFlow, so these tweens are
            // inserted into that same flow.
            Color pantsColorBase = _playerPants.color;
            Color armsColorBase = _playerArms.color;
            Color shirtColorBase = _playerShirt.color;
            Color backgroundColorBase = _playerBackground.color;

            pantsColorBase.a = 1;
            armsColorBase.a = 1;
            shirtColorBase.a = 1;
            backgroundColorBase.a = 1;

            Color pantsColor = pantsColorBase;
            Color armsColor = armsColorBase;
            Color shirtColor = shirtColorBase;
            Color backgroundColor = backgroundColorBase;

            pantsColor.a = 0;
            armsColor.a = 0;
            shirtColor.a = 0;
            backgroundColor.a = 0;

            GoTween anim1 = new GoTween(_playerBackground, 0.2f, new GoTweenConfig()
                .colorProp("color", backgroundColor)
                .setEaseType(GoEaseType.SineOut));

            GoTween anim2 = new GoTween(_playerPants, 0.3f, new GoTweenConfig()
                .colorProp("color", pantsColor)
                .setEaseType(GoEaseType.SineOut));

            GoTween anim3 = new GoTween(_playerArms, 0.3f, new GoTweenConfig()
                .colorProp("color", armsColor)
                .setEaseType(GoEaseType.SineOut));

            GoTween anim4 = new GoTween(_playerShirt, 0.3f, new GoTweenConfig()
                .colorProp("color", shirtColor)
                .setEaseType(GoEaseType.SineOut));

            // Fires when the kit fade-out ends, after OnContenderExchange has already swapped
            // ContenderInfo. Reassigning the captured variables changes what the fade-in update
            // handlers write.
            anim4.setOnCompleteHandler(_ => 
            {
                pantsColorBase = _teamInfo.Team.GetContenderPantsColor(ContenderInfo.Info.Position);
                armsColorBase = _teamInfo.Team.GetContenderArmsColor(ContenderInfo.Info.Position);
                shirtColorBase = _teamInfo.Team.GetContenderShirtColor(ContenderInfo.Info.Position);
            });

            // Because Color is a struct, colorProp receives the pre-swap pants colour as its
            // target.
            GoTween anim5 = new GoTween(_playerPants, 0.2f, new GoTweenConfig()
                .colorProp("color", pantsColorBase)
                .setEaseType(GoEaseType.SineIn));

            // Each frame, the RGB is replaced with the recomputed pantsColorBase and only the
            // tweened alpha is kept, so the fade-in shows the new contender's colour. The arms and
            // shirt handlers below work the same way.
            anim5.setOnUpdateHandler(_ => { Color c = pantsColorBase; c.a = _playerPants.color.a; _playerPants.color = c; });

            GoTween anim6 = new GoTween(_playerArms, 0.2f, new GoTweenConfig()
                .colorProp("color", armsColorBase)
                .setEaseType(GoEaseType.SineIn));

            anim6.setOnUpdateHandler(_ => { Color c = armsColorBase; c.a = _playerArms.color.a; _playerArms.color = c; });

            GoTween anim7 = new GoTween(_playerShirt, 0.2f, new GoTweenConfig()
                .colorProp("color", shirtColorBase)
                .setEaseType(GoEaseType.SineIn));

            anim7.setOnUpdateHandler(_ => { Color c = shirtColorBase; c.a = _playerShirt.color.a; _playerShirt.color = c; });

            // The background returns to its own original colour, which is never recomputed.
            GoTween anim8 = new GoTween(_playerBackground, 0.3f, new GoTweenConfig()
                .colorProp("color", backgroundColorBase)
                .setEaseType(GoEaseType.SineIn));

            // Uses the same offsets as the base text tweens. The background fades out over 0.2s
            // and back in over 0.3s; the kit fades out over 0.3s and back in over 0.2s.
            float start = fromContender ? 0 : 0.3f;

            AnimationFlow.insert(start, anim1);
            AnimationFlow.insert(start, anim2);
            AnimationFlow.insert(start, anim3);
            AnimationFlow.insert(start, anim4);

            AnimationFlow.insert(0.35f + start, anim5);
            AnimationFlow.insert(0.35f + start, anim6);
            AnimationFlow.insert(0.35f + start, anim7);
            AnimationFlow.insert(0.35f + start, anim8);
        }
    }
}

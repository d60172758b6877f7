/*
 * Reports a block. When the ball hits this contender's block and the game is ready, it builds
 * block touch info from the ball's current velocity and publishes a sound event, a previous-touch
 * event and a touch event, in that order. Init must have set the contender first.
 */
using Core;
using Core.Attributes;
using Match.InGameEvents;
using Rules;
using Sounds;
using UnityEngine;
using Touches;

namespace Legacy.TeamsAndContenders {
    public class ContenderActionBlock : CoreBehaviour
    {
        private ContenderScript _contenderScript;

        [CoreInject]
        private GameRules _gameRules;

        public void Init(ContenderScript contender)
        {
            _contenderScript = contender;
        }

        public void BallIsBlockEvent(BallScript ball)
        {
            if (!_gameRules.IsGameReadyForPlay) return;

            var touchInfo = new ContenderTouchedBallInfo {
                BallVelocity = ball.RigidbodyVelocity,
                TouchType = TouchType.Block,
                ContenderTouched = _contenderScript
            };
            Publish(new PlayMatchSoundEvent(SoundType.BallBounceTop));
            // The previous-touch event goes out before the main touch event, so its handlers run
            // against state from before the touch is processed.
            Publish(new ContenderTouchBallPreviousEvent(touchInfo, _contenderScript));
            Publish(new ContenderTouchBallEvent(touchInfo, _contenderScript));
        }
    }
}

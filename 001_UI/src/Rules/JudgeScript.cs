/*
 * Changes the judge's sprite to show which team scored a point, then returns it to the idle sprite
 * two seconds later.
 */
using System.Collections;
using Core;
using Core.Attributes;
using Match.InGameEvents;
using UnityEngine;

namespace Rules
{
    public class JudgeScript : CoreBehaviour
    {
        [SerializeField]
        private SpriteRenderer _judgeBody;
        [SerializeField]
        private Sprite _idleSprite;
        [SerializeField]
        private Sprite _upTeamScoredSprite;
        [SerializeField]
        private Sprite _downTeamScoredSprite;

        [CoreInject]
        private GameRules _gameRules;

        [CoreRegisterEventHandler(typeof(TeamScoredPointUpdateEvent))]
        private void OnTeamScoredPointUpdateEvent(object sender, System.EventArgs arg)
        {
            TeamScoredPointUpdateEvent @event = arg as TeamScoredPointUpdateEvent;

            // GameRules.IsTeamUp decides the side; any team it does not report as up gets the
            // down-team sprite.
            if (_gameRules.IsTeamUp(@event.Points.PointsInfo.LastScoredPointTeamId))
            {
                UpTeamScored();
                return;
            }

            DownTeamScored();
        }

        public void UpTeamScored()
        {
            _judgeBody.sprite = _upTeamScoredSprite;
            // Earlier coroutines are not stopped. If points come at t=0 and t=1.5 s, the first
            // coroutine sets idle at t=2 s, half a second after the second point's sprite
            // appeared.
            StartCoroutine(IdleAfterDelay());
        }

        public void DownTeamScored()
        {
            _judgeBody.sprite = _downTeamScoredSprite;
            StartCoroutine(IdleAfterDelay());
        }

        private IEnumerator IdleAfterDelay()
        {
            yield return new WaitForSeconds(2f);
            IdleState();
        }

        private void IdleState()
        {
            _judgeBody.sprite = _idleSprite;
        }
    }
}

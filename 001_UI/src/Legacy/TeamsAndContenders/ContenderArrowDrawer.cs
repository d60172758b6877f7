/*
 * Draws one ground arrow from a contender to the spot it should take next, and removes it when a
 * team serves. Init must supply the contender before DrawArrowNextPosition runs. The target and
 * arrow style come from the team's current position set, indexed by the contender's place in its
 * team. The arrow object itself comes from a serialized pool.
 */
using System;
using Arrow;
using Core;
using Core.Attributes;
using Development.Logging;
using Match.InGameEvents;
using TeamsAndContenders.Single;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class ContenderArrowDrawer : CoreBehaviour
    {
        [SerializeField] private PlayerArrowPool _arrowPool = null;

        private ContenderScript _contenderScript = null;
        /// <summary>
        /// The one arrow this drawer currently shows, or null; DrawArrowToPoint replaces it and
        /// DestroyArrow clears it.
        /// </summary>
        private ContenderArrow _arrow = null;

        public void Init(ContenderScript contender)
        {
            _contenderScript = contender;
        }

        /// <summary>
        /// Any team serving removes the arrow, whichever side this contender is on.
        /// </summary>
        [CoreRegisterEventHandler(typeof(TeamServedBallEvent))]
        private void OnTeamServeBallEvent(object sender, EventArgs arg)
        {
            DestroyArrow();
        }

        public void DestroyArrow()
        {
            _arrow?.Destroy();
            _arrow = null;
        }

        public void DrawArrowNextPosition(bool isServingTeam)
        {
            try
            {
                Vector3[] positions = null;
                ArrowDrawType[] arrowDrawTypes = null;
                // The serving team reads its defend positions and the receiving team its
                // after-serve positions; both arrays are read with the same player index.
                if (isServingTeam)
                {
                    positions = _contenderScript.TeamScript.Positions.CurrentPositionSet.GetPositionsDefend();
                    arrowDrawTypes = _contenderScript.TeamScript.Positions.CurrentPositionSet.GetDrawTypeForTeamDefendServe();
                }
                else
                {
                    positions = _contenderScript.TeamScript.Positions.CurrentPositionSet.GetPositionsAfterOpponentServe();
                    arrowDrawTypes = _contenderScript.TeamScript.Positions.CurrentPositionSet.GetDrawTypeAfterOpponentServe();
                }

                Color pointColor = Color.blue;

                int playerIndex = _contenderScript.TeamScript.FindIndexOfPlayer(_contenderScript);
                // Index 1 gets a red arrow; every other index gets blue.
                if (playerIndex == 1)
                    pointColor = Color.red;

                var drawType = arrowDrawTypes[playerIndex];
                // For a team with IsTeamUp the side is mirrored: ToRight becomes ToLeft, and any
                // other value becomes ToRight.
                if (_contenderScript.TeamScript.IsTeamUp)
                    drawType = (drawType == ArrowDrawType.ToRight) ? ArrowDrawType.ToLeft : ArrowDrawType.ToRight;

                // No arrow is drawn when the contender already stands within 2 units of the
                // target, and an existing arrow is left as it is in that case.
                if (Mathf.Abs(Vector3.Distance(_contenderScript.transform.position, positions[playerIndex])) < 2.0f)
                {
                    return;
                }

                DrawArrowToPoint(positions[playerIndex], pointColor, drawType);
            }
            catch (Exception e)
            {
                // Any exception, such as an index outside the arrays, is logged instead of thrown.
                CoreLogger.Log(this, "Exception occur during drawing arrow. " + e, LogLevel.Error);
            }
        }

        private void DrawArrowToPoint(Vector3 position, Color color, ArrowDrawType drawType)
        {
            // Releasing the previous arrow first keeps at most one arrow per drawer.
            DestroyArrow();

            _arrow = _arrowPool.GetArrow();

            Vector3 contenderPosition = _contenderScript.transform.position;
            // The start is raised 0.01 above the contender and the target is set to that same
            // height, so the arrow is level.
            contenderPosition.y += 0.01f;

            position.y = contenderPosition.y;

            _arrow.SetArrow(contenderPosition, position, color, drawType, _contenderScript.TeamScript.IsTeamUp);
        }
    }
}

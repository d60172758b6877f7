/*
 * User serve. It replaces this side's crosshairs with a serve crosshair on the server, whose force
 * timing starts when the aim moves. When the crosshair starts, the ball is thrown up. When the
 * drag renderer is destroyed, the final position, accuracy and force are read and the serve is
 * made, followed by Reset.
 */
using Core.Attributes;
using Legacy.TeamsAndContenders;
using Rules;
using Saveable;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
    public class TeamGamePlayServeUser : TeamGamePlayServe
    {
        private CrosshairDragController _crosshair;

        [field: CoreInject]
        protected override GameRules GameRules { get; }

        protected override void OnStartServing(TeamGamePlayController controller, ContenderScript servingContender)
        {
            controller.CrosshairsManager.DestroyAllCrosshairs(IsTeamUp);

            CrosshairController = CrosshairController.CreateCrosshairServe();

            _crosshair = controller.CrosshairsManager.AddController(servingContender, CrosshairController, true);
            _crosshair.OnDestroyed += OnCrosshairDragControllerDestroyed;

            var initForce = new CrosshairForceInitData(PassValues.BestTimeValue(GameRules.DifficultyLevel),
                PassValues.WorstTimeValue(GameRules.DifficultyLevel),
                PassValues.ForceTimeFromMaxToMin(GameRules.DifficultyLevel),
                PassValues.UserForceSecondFunction,
                PassValues.ForcePercentStartSecondFunctionOn, PassValues.ForceTimeValueStartSecondFunction);
            // Force timing waits for the first aim movement instead of beginning at Start.
            initForce.StartForceOnPositionChanged = true;
            
            CrosshairController.Start(CreateAccuracyInit(true), initForce);
            CrosshairController.StateChanged += OnCrosshairStateChanged;
        }

        /// <summary>
        /// Ignores state changes once the handler is no longer working; only a start throws the
        /// ball up.
        /// </summary>
        private void OnCrosshairStateChanged(CrosshairController controller, bool started)
        {
            if (!Working)
            {
                return;
            }

            if (started)
            {
                ThrowUpBall(ServingContender);
            }
        }

        /// <summary>
        /// Destruction of the current renderer signals that the aim is set. The null and identity
        /// checks keep a repeat or stale renderer from serving again.
        /// </summary>
        private void OnCrosshairDragControllerDestroyed(CrosshairRendererBase renderer)
        {
            renderer.OnDestroyed -= OnCrosshairDragControllerDestroyed;

            if (_crosshair != null && _crosshair == renderer)
            {
                _crosshair = null;
                OnCrosshairPositionSet();
            }
        }

        public override void Reset()
        {
            base.Reset();

            _crosshair?.DestroyNow();
        }

        private void OnCrosshairPositionSet()
        {
            if (!Working)
            {
                return;
            }

            CrosshairController.Stop();

            var crosshairData = CrosshairController.GetCurrentDataInfo();

            var position = GetPassPosition(
                crosshairData.CrosshairLastPosition,
                crosshairData.Accuracy.ValueRadius);

            // Without a force value no serve is made, and the handler is not reset.
            if (crosshairData.Force == null)
            {
                return;
            }

            var time = crosshairData.Force.Value;

            base.OnPlayerServed(ServingContender, position, crosshairData.Accuracy.Accuracy, time,
                crosshairData.Force.WasOverFlow, false);

            // _crosshair is already null here, so Reset does not destroy a renderer again.
            Reset();
        }
    }
}

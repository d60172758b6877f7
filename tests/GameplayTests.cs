using System.Collections.Generic;
using BallPhysics;
using UnityEngine;
using Xunit;

namespace Tests
{
	[Collection("Game")]
	public class GameplayTests
	{
		public GameplayTests()
		{
			EngineHost.Reset();
		}

		/// <summary>
		/// Where the recorded flight first comes down through the height of the aimed point,
		/// interpolated between the two samples around it.
		/// </summary>
		private static Vector3 LandingPoint(List<BallPhysicsSimulateResult> flight, float height)
		{
			for (int i = 1; i < flight.Count; i++)
			{
				if (flight[i].Velocity.y < 0f && flight[i].Position.y <= height)
				{
					Vector3 l_before = flight[i - 1].Position;
					Vector3 l_after = flight[i].Position;
					return Vector3.Lerp(l_before, l_after, (l_before.y - height) / (l_before.y - l_after.y));
				}
			}
			return new Vector3(float.NaN, float.NaN, float.NaN);
		}

		[Fact]
		public void FiredBallComesDownWhereTheGameAimsIt()
		{
			var l_firePoint = new Vector3(-1f, 2f, -8f);
			var l_target = new Vector3(2f, 0f, 6f);
			var l_ball = new GameObject("ball").AddComponent<BallPhysicsUnity>();
			l_ball.Init(0.325f, 0.26f, l_firePoint);

			ProjectileArcExtension.FireBall(l_firePoint, l_target, l_ball, true, 20f, 45f, true);

			// A target on the floor is aimed at the height of the resting ball's centre.
			Vector3 l_aimed = BallPhysicsHelper.SetTargetForBall(l_target);
			Assert.True(l_aimed.y > 0f);
			Vector3 l_landing = LandingPoint(l_ball.CurrentSimulation, l_aimed.y);
			Assert.True(Vector3.Distance(l_landing, l_aimed) < 0.05f, "landed at " + l_landing);

			// The recording plays back one fixed step per update and ends on its last sample.
			Assert.True(l_ball.IsStarted);
			BallPhysicsSimulateResult l_sample = null;
			for (int i = 0; i < l_ball.CurrentSimulation.Count && l_ball.IsStarted; i++)
			{
				l_sample = l_ball.OnFixedUpdate();
			}
			Assert.False(l_ball.IsStarted);
			Assert.Same(l_ball.CurrentSimulation[l_ball.CurrentSimulation.Count - 1], l_sample);
		}

		[Fact]
		public void ADragFollowsTheTouchFromItsStartToItsEnd()
		{
			// A touch on a crosshair: began, moved, ended.
			var l_drag = new GameObject("crosshair").AddComponent<Legacy.TeamsAndContenders.Drag>();
			var l_states = new List<Legacy.TeamsAndContenders.DragState>();
			l_drag.DragEvent += (drag, state, position) => l_states.Add(state);

			l_drag.StartDrag();
			l_drag.MoveDrag(new Vector3(1f, 0f, 3f));
			l_drag.EndDrag();

			Assert.Equal(new[] { Legacy.TeamsAndContenders.DragState.Started, Legacy.TeamsAndContenders.DragState.Dragging,
				Legacy.TeamsAndContenders.DragState.Ended }, l_states);
			Assert.Equal(new Vector3(1f, 0f, 3f), l_drag.transform.position);
		}

		[Fact]
		public void TheServeForceMeterRunsOnWithoutAJumpAtItsSecondLine()
		{
			// A man's serve: worst time 2.5, best 0.74, a 1 s sweep, the second line from half of it at 1.
			var l_force = new Legacy.TeamsAndContenders.CrosshairForceFunction();
			EngineHost.Step(0.1f);
			l_force.StartForce(new Legacy.TeamsAndContenders.CrosshairForceInitData(0.74f, 2.5f, 1f, true, 0.5f, 1f));

			EngineHost.Step(0.49f);
			float l_before = l_force.GetCurrentValues().Value;
			EngineHost.Step(0.02f);
			float l_after = l_force.GetCurrentValues().Value;

			Assert.True(l_before > l_after && l_before - l_after < 0.1f, l_before + " then " + l_after);
		}

		[Fact]
		public void AtAFixedAngleTheSolvedSpeedReachesTheTarget()
		{
			var l_from = new Vector3(0f, 1f, 0f);
			var l_target = new Vector3(0f, 3f, 10f);

			BallPhysicsTarget l_solution = BallPhysicsHelper.CalculatePhysicsTargetWithAngle(l_from, l_target, 60f);

			Vector3 l_position = l_from;
			Vector3 l_velocity = l_solution.DirectionAndSpeed;
			var l_flight = new List<BallPhysicsSimulateResult>();
			for (float l_time = 0f; l_time < 4f; l_time += 0.02f)
			{
				l_flight.Add(new BallPhysicsSimulateResult(l_time, l_position, Quaternion.identity, l_velocity));
				BallPhysicsHelper.Heuns(0.02f, l_position, l_velocity, Physics.gravity, out l_position, out l_velocity);
			}
			Assert.True(Vector3.Distance(LandingPoint(l_flight, l_target.y), l_target) < 0.05f);
		}
	}
}

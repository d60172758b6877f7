/*
 * Tracks a contender's motivation boost, which is stored in ContenderInfo.Motivation so it
 * persists with the saved contender. The boost ends at an absolute sum of both teams' points and
 * is cleared on a point event once the score reaches that sum. It is also cleared when a set is
 * won, unless a one-shot flag asks to keep it. While motivated, the name label is bold and uses
 * the motivated color.
 */
using System;
using Core;
using Core.Attributes;
using Match.InGameEvents;
using Rules;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class ContenderStrength : CoreBehaviour
	{
		private ContenderScript _contender;

		[CoreInject]
		private GameRules _gameRules;

		public void Init(ContenderScript contender)
		{
			_contender = contender;

			// Restores only the label look for a boost that is already active; the stored end
			// point is not recomputed.
			if (IsMotivated)
			{
				OnSetMotivatedName();
			}
		}

		public bool IsMotivated
		{
			get => _contender.ContenderInfo.Motivation.IsMotivated;
			set
			{
				_contender.ContenderInfo.Motivation.IsMotivated = value;
				// Assigning true adds the current score sum to the stored value, so that value
				// must first hold a length. Example: BoostLength = 5 at a 10-8 score makes the end
				// 23. Assigning false resets the end to 0 and restores the normal label.
				if (_contender.ContenderInfo.Motivation.IsMotivated)
				{
					OnSetMotivated();
				}
				else
				{
					OnResetMotivation();
				}
			}
		}

		
		private GameRulesPoints PointRules => _gameRules.PointRules;
		private int CurrentPointsSum => PointRules.PointsInfo.TeamDownPoints + PointRules.PointsInfo.TeamUpPoints;

		public bool DontResetAfterSetChanged
		{
			get => _contender.ContenderInfo.Motivation.DontResetAfterSetChange;
			set => _contender.ContenderInfo.Motivation.DontResetAfterSetChange = value;
		}

		int PointsSumMotivatedIsCanceled
		{
			get => _contender.ContenderInfo.Motivation.PointsSumMotivatedIsCanceled;
			set => _contender.ContenderInfo.Motivation.PointsSumMotivatedIsCanceled = value;
		}

		[CoreRegisterEventHandler(typeof(TeamScoredPointUpdateEvent))]
		private void OnTeamScoredPointUpdateEvent(object sender, EventArgs arg)
		{
			if (IsMotivated)
			{
				// Example: with the end at 23, the point that brings the combined score to 23
				// clears the boost.
				if (CurrentPointsSum >= PointsSumMotivatedIsCanceled)
				{
					IsMotivated = false;
				}
			}
		}

		[CoreRegisterEventHandler(typeof(TeamScoredSetEvent))]
		private void OnTeamScoredSetEvent(object sender, EventArgs arg)
		{
			// The flag protects the boost from one set change only and is cleared as it is used.
			if (DontResetAfterSetChanged)
			{
				DontResetAfterSetChanged = false;
				return;
			}
			IsMotivated = false;
		}

		public int BoostLength
		{
			// Reads the points remaining until the boost ends. Writes set the raw stored value,
			// which IsMotivated = true then turns into an absolute end.
			get => PointsSumMotivatedIsCanceled - CurrentPointsSum;
			set => PointsSumMotivatedIsCanceled = value;
		}

		private void OnResetMotivation()
		{
			PointsSumMotivatedIsCanceled = 0;
			_contender.TextUi.SetTextStyle(FontStyle.Normal);
			_contender.TextUi.SetTextColor(ContenderTextUI.ColorTextNormal);
		}

		private void OnSetMotivated()
		{
			PointsSumMotivatedIsCanceled = CurrentPointsSum + PointsSumMotivatedIsCanceled;
			OnSetMotivatedName();
		}

		private void OnSetMotivatedName()
		{
			_contender.TextUi.SetTextStyle(FontStyle.Bold);
			_contender.TextUi.SetTextColor(ContenderTextUI.ColorTextMotivated);
		}
	}
}

/*
 * Debug buttons that end the current match with fixed scores through PointRules.DebugFinishMatch
 * and then close the pause menu via PauseManager.OnContinueButtonClick, or that resume the game
 * and change Time.timeScale.
 */
using Core;
using Core.Attributes;
using Legacy.GameScene;
using Rules;
using UnityEngine;

namespace UI.DebugUI
{
	public class DebugPanel : CoreBehaviour
	{
		[SerializeField]
		private PauseManager _pauseManager;

		[CoreInject]
		private GameRules _gameRules;
		
		public void OnWinButtonClick()
		{
			_gameRules.PointRules.DebugFinishMatch(3, 0);
			_pauseManager.OnContinueButtonClick();	
		}

		public void OnLostButtonClick()
		{
			_gameRules.PointRules.DebugFinishMatch(0, 3);
			_pauseManager.OnContinueButtonClick();
		}
		
		public void OnWin32ButtonClick()
		{
			_gameRules.PointRules.DebugFinishMatch(3, 2);
			_pauseManager.OnContinueButtonClick();
		}
		public void OnLost23ButtonClick()
		{
			_gameRules.PointRules.DebugFinishMatch(2, 3);
			_pauseManager.OnContinueButtonClick();
		}

		/// <summary>
		/// Resumes first, then sets the global time scale; for example, 2 runs the game at double
		/// speed.
		/// </summary>
		public void OnTimeScaleButtonClick(float timeScaleValue)
		{
			_pauseManager.OnContinueButtonClick();
			Time.timeScale = timeScaleValue;
		}

		public void OnCloseButtonClick()
		{
			_pauseManager.OnContinueButtonClick();
		}
	}
}

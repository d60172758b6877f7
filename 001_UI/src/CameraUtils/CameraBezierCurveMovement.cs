/*
 * Flies the camera along one randomly chosen path over the stadium before a match starts. OnAwake
 * picks and initializes the path only when _showStadium is set. On game load, an unstarted match
 * plays the path; otherwise a base orthographic size of 10 is published. When the camera is ready,
 * a lerp starts that rescales path time, and the path stops when the lerp stops.
 */
using System;
using Core;
using Match.InGameEvents;
using Core.Attributes;
using Core.Collections;
using Core.InternalCommunication;
using Match;
using Rules;
using UnityEngine;
using LerpUtils;

namespace CameraUtils
{
	public class CameraBezierCurveMovement : CoreBehaviour
	{
		[SerializeField]
		private CPC_CameraPath[] _paths;

		[SerializeField]
		private float _animationTime = 15;

		[SerializeField]
		private bool _showStadium = true;

		private LerpScript _lerp;

		private CPC_CameraPath _currentPath;

		[CoreInject]
		private GameRules _gameRules;

		protected override void OnAwake()
		{
			base.OnAwake();
			if (!_showStadium)
				return;
			this._lerp = new LerpScript(false,
			                            false,
			                            this.OnLerpValueChanged,
			                            this.OnLerpStateChanged);

			this._currentPath = this._paths[CollectionsExtension.Random.Range(0, this._paths.Length)];
			this._currentPath.Init();
		}

		private void Start()
		{
			// If the game had already loaded before Start, the handler is run here directly.
			if (this._gameRules.GameLoaded)
			{
				this.OnGameLoadedEvent(this, null);
			}
		}

		private void Update()
		{
			this._lerp?.OnUpdateFunctionCalled();
		}

		[CoreRegisterEventHandler(typeof(GameLoadedEvent))]
		private void OnGameLoadedEvent(object sender, EventArgs arg)
		{
			if (this._showStadium && this._gameRules.SavedGame.Value.MatchStarted == false)
			{
				this._currentPath?.PlayPath(this._animationTime);
				return;
			}

			this.Publish(new SetBaseOrtographicSizeForOver2RationEvent(10));
		}

		[CoreRegisterEventHandler(typeof(CameraIsReadyEvent))]
		private void OnCameraIsReadyEvent(object sender, EventArgs arg)
		{
			// Unsubscribing first means later camera-ready events cannot restart the lerp.
			CoreGameEventsManager.Unsubscribe<CameraIsReadyEvent>(this.OnCameraIsReadyEvent);

			this._lerp?.StartLerp(0.9f);
		}

		private void OnLerpStateChanged(LerpScript lerp, bool forward, bool started)
		{
			if (started == false)
			{
				this._currentPath?.StopPath();
			}
		}

		private void OnLerpValueChanged(LerpScript lerp, bool forward, float time)
		{
			// With the default 15 seconds, time 0 gives 15 and time 1 gives 15 + 120 = 135.
			float value = this._animationTime + (this._animationTime * 8 * time);
			this._currentPath?.UpdateTimeInSeconds(value);
		}
	}
}

/*
 * Marks the game rules as multiplayer on awake. At Start, asks the match cache whether the local
 * player is on the down side, and logs "rotation" if not.
 */
using System.Collections;
using System.Collections.Generic;
using ClientNetworkLayer.Logic;
using Core;
using Core.Attributes;
using Development.Logging;
using Rules;
using UnityEngine;

namespace Multi
{
    public class MultiplayerSceneInitializer : CoreBehaviour
    {
        [CoreInject]
        private ClientCache _clientCache;
        [CoreInject]
        private MultiplayerMatchCache _multiplayerMatchCache;
        [CoreInject]
        private GameRules _gameRules;

        protected override void OnAwake()
        {
            base.OnAwake();
            _gameRules.IsMultiplayer = true;
        }

        private void Start()
        {
            if (!_multiplayerMatchCache.IsDown(ClientCache.MyNetworkId))
            {
                CoreLogger.Log(this, "rotation", LogLevel.EditorInfo);
            }
        }

        /// <summary>
        /// Waits five seconds, then publishes TopTeamRotateEvent, which DefaultRotator and
        /// GameDetailsRotator handle by turning to 180 degrees around Y.
        /// </summary>
        private IEnumerator RotateWithDelay()
        {
            yield return new WaitForSeconds(5);
            this.Publish<TopTeamRotateEvent>(new TopTeamRotateEvent());
        }
    }
}

/*
 * Holds the state of the multiplayer waiting screen and reacts to match events. The constructor
 * schedules a top-bar reload on the main-thread queue and shows the local player's chosen team at
 * the bottom. When the match fills, player A becomes the bottom side and player B the top; the
 * team and network ids are written into the save and ClientCache, and the game is prepared for the
 * match. Ready changes arrive as events that update the cached match or the side flags, and
 * OnReady sends a toggle request over TCP. Refresh pushes the bound values to the view, whose
 * bound member names match these properties.
 */
using System;
using System.Collections;
using MVVM;
using System.Linq.Expressions;
using Core.Attributes;
using Core.InternalCommunication;
using Multi;
using Saveable;
using UI.Controls;
using VolleyballChampionshipsMultiCommonTypes;
using ClientNetworkLayer.Logic;
using ClientNetworkLayer.Requests.Handlers;
using ClientNetworkLayer.Types;
using Core;
using Sounds;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.WaitingForSecondPlayer
{
	/// <summary>
	/// Event wrapper that carries a MatchIsFullRequest to the handler below.
	/// </summary>
	public class MatchIsFullRequestEvent : CoreGameEvent
	{
		public MatchIsFullRequest MatchIsFullRequest { get; }

		public MatchIsFullRequestEvent(MatchIsFullRequest req)
		{
			MatchIsFullRequest = req;
		}
	}

	/// <summary>
	/// Event wrapper that carries another player's ready-status change.
	/// </summary>
	public class SecondPlayerReadyEvent : CoreGameEvent
	{
		public MatchChangeReadyStatusRequest ReadyStatus { get; }

		public SecondPlayerReadyEvent(MatchChangeReadyStatusRequest status)
		{
			ReadyStatus = status;
		}
	}

	[CoreRegister]
	public class WaitingForSecondPlayerViewModel : ViewModelBase
	{
		private readonly INetworkClientWorker _worker;

		private TeamInfo _bottomTeamInfo { get; set; }

		private TeamInfo _topTeamInfo { get; set; }

		private string _bottomPlayerName { get; set; }

		private string _topPlayerName { get; set; }

		private bool _bottomTeamReady { get; set; }

		private bool _topTeamReady { get; set; }

		private readonly GameTranslator _gameTranslator;
		private readonly MultiplayerMatchCache _multiplayerMatchCache;
		private readonly ClientCache _clientCache;
		private readonly CoreMainThreadActionsQueue _coreMainThreadActionsQueue;
		private readonly OutgoingClientRequestsQueue _outgoingClientRequests;
		private readonly TeamsDataManager _teamsDataManager;
		private readonly GameSaveManager _gameSaveManager;

		public WaitingForSecondPlayerViewModel(INetworkClientWorker worker, GameTranslator gameTranslator,
			MultiplayerMatchCache cache, ClientCache clientCache, CoreMainThreadActionsQueue coreMainThreadActionsQueue, TeamsDataManager teamsDataManager,
			OutgoingClientRequestsQueue outgoingClientRequestsQueue, GameSaveManager gameSaveManager)
		{
			_coreMainThreadActionsQueue = coreMainThreadActionsQueue;
			_outgoingClientRequests = outgoingClientRequestsQueue;
			_multiplayerMatchCache = cache;
			_clientCache = clientCache;
			_worker = worker;

			_teamsDataManager = teamsDataManager;
			_gameSaveManager = gameSaveManager;

			// Runs as a coroutine through the main-thread queue rather than directly from the
			// constructor.
			_coreMainThreadActionsQueue.Enqueue(RefreshTopBar(gameTranslator));
			_bottomTeamInfo = _teamsDataManager.GetTeam(_multiplayerMatchCache.ChosenTeamId);
			_bottomPlayerName = _clientCache.MyNick;
		}

		private IEnumerator RefreshTopBar(GameTranslator gameTranslator) {
			// Waits 0.2 s before publishing the reload, which passes OnBackButton as the back
			// action.
			yield return new WaitForSeconds(0.2f);
			CoreGameEventsManager.Publish(this, 
				new TopBarViewModel.ReloadTopBarEvent(gameTranslator.Translate("MULTIPLAYER_WAITING_FOR_OPPONENT"), false, false, null, OnBackButton));
		}

		private void OnBackButton()
		{
			// Disposes the network worker, if there is one, before switching to the main menu.
			_worker?.Dispose();
			new SceneChangeEvent(SceneName.MainMenu).Publish();
		}

		public override void Refresh()
		{
			base.Refresh();
			FireOnPropertyChanged(() => CanClickReady);
			// Team infos are pushed only when set, so a side with no team yet keeps its panel as
			// it is.
			if (_bottomTeamInfo != null)
				FireOnPropertyChanged(() => _bottomTeamInfo);
			if (_topTeamInfo != null)
				FireOnPropertyChanged(() => _topTeamInfo);
			FireOnPropertyChanged(() => _bottomPlayerName);
			FireOnPropertyChanged(() => _topPlayerName);
			FireOnPropertyChanged(() => _bottomTeamReady);
			FireOnPropertyChanged(() => _topTeamReady);
		}

		[CoreRegisterEventHandler(typeof(MatchIsFullRequestEvent), false)]
		private void OnSecondPlayerJoinMatchRoomEvent(object sender, EventArgs arg)
		{
			MatchIsFullRequestEvent theEvent = arg as MatchIsFullRequestEvent;
			// The match is cached first, because CanClickReady and OnReady read it.
			_multiplayerMatchCache.CurrentMatch = theEvent.MatchIsFullRequest.Match;

			_topTeamInfo = _teamsDataManager.GetTeam(theEvent.MatchIsFullRequest.Match.NetworkPlayerB.TeamId);
			_bottomTeamInfo = _teamsDataManager.GetTeam(theEvent.MatchIsFullRequest.Match.NetworkPlayerA.TeamId);

			_bottomPlayerName = theEvent.MatchIsFullRequest.Match.NetworkPlayerA.Nickname;
			_topPlayerName = theEvent.MatchIsFullRequest.Match.NetworkPlayerB.Nickname;

			// Save data uses the same orientation: TeamDownId is player A and TeamUpId is player
			// B.
			_gameSaveManager.CurrentCompetition.Value.MatchData.TeamDownId = theEvent.MatchIsFullRequest.Match.NetworkPlayerA.TeamId;
			_gameSaveManager.CurrentCompetition.Value.MatchData.TeamUpId = theEvent.MatchIsFullRequest.Match.NetworkPlayerB.TeamId;

			ClientCache.BottomNetworkId = theEvent.MatchIsFullRequest.Match.NetworkPlayerA.Entity.NetworkIdentifier;
			ClientCache.TopNetworkId = theEvent.MatchIsFullRequest.Match.NetworkPlayerB.Entity.NetworkIdentifier;

			// Uses the ids of the team infos just resolved for each side.
			_gameSaveManager.CurrentGame.Value.InitBeforeMultiplayerMatch(_teamsDataManager, _bottomTeamInfo.Id, _topTeamInfo.Id);

			Refresh();
		}

		[CoreRegisterEventHandler(typeof(SecondPlayerReadyEvent), false)]
		private void OnSecondPlayerReadyEvent(object sender, EventArgs arg)
		{
			SecondPlayerReadyEvent readyStatus = arg as SecondPlayerReadyEvent;

			MatchEntity current = _multiplayerMatchCache.CurrentMatch;
			
			// Player A is checked first; an id that matches neither player changes nothing.
			bool isA = current.NetworkPlayerA.Entity.NetworkIdentifier == readyStatus.ReadyStatus.PlayerNetworkId;
			bool isB = !isA && current.NetworkPlayerB.Entity.NetworkIdentifier == readyStatus.ReadyStatus.PlayerNetworkId;
			
			if (isA)
			{
				// The entry is read into a local, changed and assigned back through the property
				// rather than edited in place. This handler does not call Refresh.
				MatchPlayerEntity temp = current.NetworkPlayerA;
				temp.IsReady = readyStatus.ReadyStatus.IsReady;
				current.NetworkPlayerA = temp;
			}
			else if (isB)
			{
				MatchPlayerEntity temp = current.NetworkPlayerB;
				temp.IsReady = readyStatus.ReadyStatus.IsReady;

				current.NetworkPlayerB = temp;
			}
		}

		private bool CanClickReady => _multiplayerMatchCache.CurrentMatch.IsAssigned;

		private void OnReady()
		{
			// Sends the opposite of the local player's cached ready flag: a cached false sends
			// true, and a cached true sends false.
			_outgoingClientRequests.EnqueueTcp(new NetworkRequest((byte) NetworkRequestId.MatchChangeReadyStatus,
				ZeroFormatterSerializer.Serialize(new MatchChangeReadyStatusRequest(!_multiplayerMatchCache.MyPlayer(ClientCache.MyNetworkId).IsReady))));
		}

		[CoreRegisterEventHandler(typeof(MatchChangeReadyStatusEvent), false)]
		private void OnMatchChangeReadyStatusEvent(object sender, EventArgs arg)
		{
			MatchChangeReadyStatusEvent status = arg as MatchChangeReadyStatusEvent;
			// BottomTeam chooses which side's flag is updated before the view is refreshed.
			if (status.BottomTeam)
			{
				_bottomTeamReady = status.IsReady;
			}
			else
			{
				_topTeamReady = status.IsReady;
			}

			Refresh();
		}
	}
}

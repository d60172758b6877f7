/*
 * Fills the after-match set table with both teams' flags and each set's points from the current
 * saved match. Start loads the two flag sprites asynchronously from the "flags" asset bundle and
 * writes each played set into matching Text slots. TeamDownInfo is shown as team A and TeamUpInfo
 * as team B.
 */
using System.Collections.Generic;
using Core.Attributes;
using Core.InternalCommunication;
using Core.Reflection;
using Resources;
using Resources.ResourcesManagement;
using Saveable;
using UnityEngine;
using UnityEngine.UI;

namespace UI.AfterMatchSummary
{
    public class AfterMatchSummarySetTable : Core.CoreBehaviour
    {
        [SerializeField]
        private Image _teamAFlag;
        [SerializeField]
        private Image _teamBFlag;
        [SerializeField]
        private Text[] _setsTeamA;
        [SerializeField]
        private Text[] _SetsTeamB;
        [Dispose]
        private readonly List<SmartAsset<Sprite>> _flagsHolder = new List<SmartAsset<Sprite>>(2);
        [CoreInject]
        private GameSaveManager _gameSaveManager;
        [CoreInject]
        private AssetBundleManager _assetBundleManager;
        private GameSaveMatchData _matchData
        {
            get
            {
                return _gameSaveManager.CurrentGame.Value;
            }
        }

        private GameSaveTeamInfo _teamFirst
        {
            get
            {
                return _matchData.TeamDownInfo;
            }
        }

        private GameSaveTeamInfo _teamSecond
        {
            get
            {
                return _matchData.TeamUpInfo;
            }
        }

        private void Start()
        {
            InitFlag();
            InitSets();
        }

        private void InitFlag()
        {
            // The two loads run as separate coroutines, so the list order follows completion
            // order; each callback sets only its own image.
            StartCoroutine(_assetBundleManager.GetAssetFromBundleAsync<Sprite>("flags", _teamFirst.Team.FlagFileName, delegate(SmartAsset<Sprite> s)
            {
                _flagsHolder.Add(s);
                _teamAFlag.sprite = s.Value;
            }));
            StartCoroutine(_assetBundleManager.GetAssetFromBundleAsync<Sprite>("flags", _teamSecond.Team.FlagFileName, delegate(SmartAsset<Sprite> s)
            {
                _flagsHolder.Add(s);
                _teamBFlag.sprite = s.Value;
            }));
        }

        private void InitSets()
        {
            // Set i is written to slot i, so both Text arrays need at least as many entries as
            // there are sets in the history.
            List<GameRulesSetHistoryEntry> setsHistory = _matchData.RulesPoints.SetsHistory;
            for (int i = 0; i < setsHistory.Count; i++)
            {
                GameRulesSetHistoryEntry historyEntry = setsHistory[i];
                // Points are picked by comparing team ids with the set winner; for a set won 25 to
                // 20 by team B, team A shows 20 and team B shows 25.
                int num = ((_teamFirst.Team.Id == historyEntry.TeamIdWonSet) ? historyEntry.PointsTeamWon : historyEntry.PointsTeamLose);
                int num2 = ((_teamSecond.Team.Id == historyEntry.TeamIdWonSet) ? historyEntry.PointsTeamWon : historyEntry.PointsTeamLose);
                _setsTeamA[i].text = num.ToString();
                _SetsTeamB[i].text = num2.ToString();
            }
        }
    }
}

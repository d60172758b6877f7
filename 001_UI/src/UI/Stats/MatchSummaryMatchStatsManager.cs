/*
 * Holds inspector-wired references for a match-level statistics panel. These are a title label,
 * name labels and flag images for two teams, row captions for attack, block, serve, errors and
 * balance, and one value label per stat for each team. It also holds two colours that tell the
 * player's team apart from the other one. Match state is supplied through CoreInject.
 */
using Analytics;
using Core;
using Core.Attributes;
using Rules;
using Saveable;
using States;
using Tournament;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Stats
{
    public class MatchSummaryMatchStatsManager : CoreBehaviour
    {
        [SerializeField] private Text _statsName;
        [SerializeField] private Text _teamAName;
        [SerializeField] private Text _teamBName;

        [SerializeField] private Image _teamAFlag;
        [SerializeField] private Image _teamBFlag;

        [SerializeField] private Text _attackName;
        [SerializeField] private Text _blockName;
        [SerializeField] private Text _serveName;
        [SerializeField] private Text _errorsName;
        [SerializeField] private Text _balanceName;

        [SerializeField] private Text _attackTeamA;
        [SerializeField] private Text _blockTeamA;
        [SerializeField] private Text _serveTeamA;
        [SerializeField] private Text _errorsTeamA;
        [SerializeField] private Text _balanceTeamA;

        [SerializeField] private Text _attackTeamB;
        [SerializeField] private Text _blockTeamB;
        [SerializeField] private Text _serveTeamB;
        [SerializeField] private Text _errorsTeamB;
        [SerializeField] private Text _balanceTeamB;

        [SerializeField] private Color _playerTeamColor;
        [SerializeField] private Color _otherTeamColor;

        [CoreInject] private MatchStateData _matchData;

        private ITournament _tournament;

        private void Start()
        {
        }
    }
}

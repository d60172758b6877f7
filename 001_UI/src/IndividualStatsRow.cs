/*
 * Fills one row of the tournament statistics table from a TournamentContenderStatistics and tints
 * its background by the parity the caller passes. The translator is injected on Awake by
 * CoreBehaviour, so SetDataForTournament relies on Awake having run first.
 */
using Core;
using Core.Attributes;
using Saveable;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player row of the tournament statistics, on a striped background.
/// </summary>
public class IndividualStatsRow : CoreBehaviour
{
    [SerializeField] private Text _position;
    [SerializeField] private Text _playerName;
    [SerializeField] private Text _points;
    [SerializeField] private Text _attack;
    [SerializeField] private Text _block;
    [SerializeField] private Text _server;
    [SerializeField] private Text _errors;

    [SerializeField] private Image _rowBackground;
    [SerializeField] private Color _evenRowColor;
    [SerializeField] private Color _oddRowColor;

    /// <summary>
    /// Set from the container by RuntimeDependencyProvider during Awake; null before that.
    /// </summary>
    [CoreInject] private GameTranslator _gameTranslator;

    public void SetIsEven(bool isEven)
    {
        _rowBackground.color = isEven ? _evenRowColor : _oddRowColor;
    }

    /// <summary>
    /// Wins over attempts for attack, block and serve, e.g. "5/9".
    /// </summary>
    public void SetDataForTournament(TournamentContenderStatistics statistics)
    {
        // The key is built from the position's name in upper case, e.g. a position printing
        // "Setter" reads the key "POS_S_SETTER".
        _position.text = _gameTranslator.Translate("POS_S_" + statistics.ContenderNominalPosition.ToString().ToUpper());
        _playerName.text = statistics.ContenderName;
        _points.text = statistics.Points.ToString();
        _attack.text = $"{statistics.AttackWin}/{statistics.AttackAttempts}";
        _block.text = $"{statistics.BlockWin}/{statistics.BlockAttempts}";
        _server.text = $"{statistics.ServeWin}/{statistics.ServeAttempts}";
        _errors.text = statistics.Error.ToString();
    }
}

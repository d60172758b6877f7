/*
 * Fills one semi-final table row with both teams' flags, upper-cased names, a date or
 * stadium-and-date title, and the set score, then keeps the score current. Init must be called
 * once, with the saved match and the manager that owns the table. It loads two flag sprites,
 * colours the player's team name, and subscribes to the manager's OnMatchesReload event. When a
 * reload list contains this row's MatchId, only the score text is redrawn.
 */
using Core;
using Core.Attributes;
using Core.Reflection;
using Localization;
using Resources;
using Resources.ResourcesManagement;
using Rules;
using Saveable;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace UI.SemiFinals
{
    public class SemiFinalTableRow : CoreBehaviour
    {
        [SerializeField] private Text _barTitle;
        [SerializeField] private Image _teamFirstFlag;
        [SerializeField] private Image _teamSecondFlag;
        [SerializeField] private Text _teamFirstName;
        [SerializeField] private Text _teamSecondName;
        [SerializeField] private Text _teamFirstScore;
        [SerializeField] private Text _teamSecondScore;
        [SerializeField] private Color _playerTeamColor;
        [SerializeField] private Color _otherTeamColor;
        [CoreInject] private GameTranslator _gameTranslator;
        [CoreInject] private AssetBundleManager _assetBundleManager;

        /// <summary>
        /// Holds the two flag sprite handles for the row's lifetime, so they can be released
        /// through the [Dispose] marking; the capacity of 2 matches the two flags.
        /// </summary>
        [Dispose] private readonly List<SmartAsset<Sprite>> _spritesHolder = new List<SmartAsset<Sprite>>(2);
        private TournamentMatchDaySaved _matchSaved;
        private SemiFinalsManager _semiFinalsManager;

        public void Init(TournamentMatchDaySaved matchSaved, SemiFinalsManager manager)
        {
            Initialize();
            _matchSaved = matchSaved;
            _semiFinalsManager = manager;
            SetInitData();
            SetScoreData();
            // The subscription is added after the first fill. Calling Init a second time would add
            // another handler and two more sprite handles to _spritesHolder.
            _semiFinalsManager.OnMatchesReload += OnMatchesReload;
        }

        private void OnMatchesReload(List<TournamentMatchDaySaved> matchesToReload)
        {
            // Find returns null when no reloaded match shares this row's MatchId, so reloads of
            // other matches leave the row untouched. The score is redrawn from the held
            // _matchSaved instance, not from the entry that was found.
            TournamentMatchDaySaved reloadedSaved = matchesToReload.Find(m => m.MatchId == _matchSaved.MatchId);

            if (reloadedSaved != null)
                SetScoreData();
        }

        private void SetInitData()
        {
            int team1Id = _matchSaved.FirstTeamId;
            int team2Id = _matchSaved.SecondTeamId;
            int playerTeamId = _semiFinalsManager.TournamentManager.CompetitionInfo.PlayerTeamId;
            CompetitionType competitionType = _semiFinalsManager.TournamentManager.CompetitionInfo.CompetitionType;

            TeamInfo team1Info = _semiFinalsManager.TournamentManager.TeamsDataManager.GetTeam(team1Id);
            TeamInfo team2Info = _semiFinalsManager.TournamentManager.TeamsDataManager.GetTeam(team2Id);

            TournamentMatchDay matchInfo = _semiFinalsManager.TournamentManager.TournamentData
                .GetMatchById(_matchSaved.MatchId);

            //  Team 1
            SmartAsset<Sprite> team1SmartSprite = _assetBundleManager
                .GetAssetFromBundle<Sprite>("flags", team1Info.FlagFileName);
            _spritesHolder.Add(team1SmartSprite);
            _teamFirstFlag.sprite = team1SmartSprite.Value;

            //  Team 2
            SmartAsset<Sprite> team2SmartSprite = _assetBundleManager
                .GetAssetFromBundle<Sprite>("flags", team2Info.FlagFileName);
            _spritesHolder.Add(team2SmartSprite);
            _teamSecondFlag.sprite = team2SmartSprite.Value;

            _teamFirstName.text = team1Info.TeamTranslatedName().ToUpper();
            _teamSecondName.text = team2Info.TeamTranslatedName().ToUpper();

            string currentLanguage = LanguagesManager.CurrentLanguageLocale;
            string matchStadiumTextTag = _gameTranslator.Translate(matchInfo.StadiumTag);
            string barName = String.Empty;

            // Competitions that allow it get the translated stadium name, " | ", then the date.
            // All others show only the date.
            if (competitionType.CanDisplayStadiumName())
            {
                // The format gives the full weekday name, day.month.year, and 24-hour
                // hours:minutes. The culture built from the current locale makes the weekday name
                // appear in the selected language.
                barName = matchStadiumTextTag + " | " + matchInfo.DateTime.ToString("dddd dd.MM.yyyy HH:mm",
                    CultureInfo.CreateSpecificCulture(currentLanguage));
            }
            else 
            {
                barName = matchInfo.DateTime.ToString("dddd dd.MM.yyyy HH:mm",
                    CultureInfo.CreateSpecificCulture(currentLanguage));
            }

            _barTitle.text = barName.ToUpper();
            // The player's team name gets _playerTeamColor. If neither team id equals the player's
            // id, both names get _otherTeamColor.
            _teamFirstName.color = playerTeamId == team1Id ? _playerTeamColor : _otherTeamColor;
            _teamSecondName.color = playerTeamId == team2Id ? _playerTeamColor : _otherTeamColor;
        }

        private void SetScoreData()
        {
            // Until the match is completed, both sides show "?". After that, each side shows its
            // won sets count.
            _teamFirstScore.text = !_matchSaved.MatchCompleted ? "?" : _matchSaved.FirstTeamWonSetsCount.ToString();
            _teamSecondScore.text = !_matchSaved.MatchCompleted ? "?" : _matchSaved.SecondTeamWonSetsCount.ToString();
        }
    }
}

/*
 * Holds the fixed category, action and label texts that analytics events are built from, and sends
 * each event through one guarded ReportEvent method. ReportHelper picks constants from here,
 * formats some of them, and calls ReportEvent. ReportEvent forwards to the GoogleAnalyticsV4
 * instance only while _reportEnable is true, and it logs any exception instead of letting it reach
 * the caller. The class also stores whether the tutorial was completed as an int in PlayerPrefs,
 * where 1 means done and a missing key reads as not done. These texts are exactly what the
 * analytics service receives, so editing one changes how new events group against events already
 * recorded under the old text.
 */
using System;
using Saveable;
using Tutorials;
using UnityEngine;

namespace Analytics
{
    public static class GAHelper
    {
        #region Static Items
        private const string KEY_FIRST_RUN = "keyFirstRun";
        /// <summary>
        /// PlayerPrefs key shared by IsTutorialCompleted and SetTutorialCompleted; renaming it
        /// makes completions saved under the old key read as not completed.
        /// </summary>
        private const string KEY_TUTORIAL_COMPLETED = "keyTutorialCompleted";
        private const string KEY_RUN_COUNT = "keyRunCount";
        /// <summary>
        /// Gate read at the start of every ReportEvent call; while it is false, events are dropped
        /// before the analytics instance is fetched.
        /// </summary>
        private static bool _reportEnable = true;
        #endregion

        #region Const Items
        /// <summary>
        /// Category texts fill the first slot of ReportEvent. Some texts repeat across groups, for
        /// example the main-menu text is a category, an action and a label; each constant is chosen
        /// by the slot it fills, not by its text.
        /// </summary>
        public const string CategoryMenu = "Menu główne";
        public const string CategoryLaunch = "Uruchomienia gry";
        public const string CategorySocial = "Social";
        public const string CategoryMoreGames = "More games";
        public const string CategoryGameSettings = "Ustawienia rozgrywki";
        public const string CategoryGameQuickMatch = "Nowa gra: Szybki mecz";
        public const string CategoryGameTournament = "Nowa gra: Turniej";
        public const string CategoryGameStats = "Statystyki rozgrywki";
        public const string CategoryPayment = "Płatności";
        public const string CategoryContest = "Konkurs";
        public const string CategoryAchievements = "Osiągnięcia";
        public const string CategoryTournamentMatch = "Turniejowy mecz";
        
        /// <summary>
        /// Paired action texts that tell a first run apart from later runs.
        /// </summary>
        public const string ActionFirstRun = "Pierwsze";
        public const string ActionNextRun = "Kolejne";

        public const string ActionTournament = "Turniej";
        public const string ActionQuickMatch = "Szybki mecz";

        public const string ActionSound = "Zmieniono dźwięk";
        public const string ActionLanguage = "Zmieniono język";
        public const string ActionStarted = "Rozpoczęty";
        public const string ActionLink = "Link";
        public const string ActionOpen = "Otwarcie";
        public const string ActionFB = "Facebook";
        public const string ActionShare = "Share";
        public const string ActionOpenShop = "Przejdź do sklepu";
        public const string ActionNamesEdit = "Drużyny: Edycja gracza";
        public const string ActionGoUrl = "Przejdź do strony";
        public const string ActionLineUpNamesEdit = "Skład: Edycja gracza";
        public const string ActionLineUpNamesEditRestoreDefault = "Skład: Przywróć domyślne";
        public const string ActionNamesEditRestoreDefault = "Drużyny: Przywróć domyślne";
        public const string ActionChangeStadium = "Zmiana stadionu";
        public const string ActionChangeBall = "Zmiana piłki";
        public const string ActionChangeEffect = "Zmiana efektu";
        public const string ActionTutorialStarted = "Rozpoczęto tutorial";
        public const string ActionTutorialCompleted = "Ukończono tutorial";
        public const string ActionPlayerChanges = "Zmiana zawodnika";
        public const string ActionDifficultyLvl = "Poziom trudności";
        public const string ActionSelectTeamOpponent = "Wybrana drużyna: Komputer";
        public const string ActionSelectTeamPlayer = "Wybrana drużyna: Gracz";
        public const string ActionMatchLength = "Długość meczu";
        public const string ActionTeamDistribution = "Podział na grupy";
        public const string ActionWinMatch = "Wygrany mecz";
        public const string ActionLostMatch = "Przegrany mecz";
        /// <summary>
        /// Ends in a colon; ReportHelper appends a space and a difficulty label, so for
        /// DifficultyLevel.HARD the action becomes "Zakończono turniej: Trudny".
        /// </summary>
        public const string ActionTournamentGameOver =  "Zakończono turniej:";

        /// <summary>
        /// Stage names used as actions; matching texts also exist as labels further down
        /// (LabelGroup, LabelQuarterfinals and so on), which are the ones
        /// ReportTournamentMatchStarted sends.
        /// </summary>
        public const string ActionPhaseGroup = "Faza grupowa";
        public const string ActionPlayoffs = "Baraże";
        public const string ActionQuarterFinals = "Ćwierćfinały";
        public const string ActionSemiFinals = "Półfinały";
        public const string ActionThirdPlace = "Mecz o trzecie miejsce";
        public const string ActionFinal = "Finał";

        public const string ActionUsedHelp = "Wykorzystana pomoc";
        public const string ActionMainMenu = "Menu główne";
        public const string ActionPurchasedProduct = "Zakupiono pakiet:";
        public const string ActionUnlockTeam = "Odblokuj: Drużyna";
        public const string ActionUnlockStadium = "Odblokuj: Stadion";
        public const string ActionUnlockBall = "Odblokuj: Piłka";
        public const string ActionUnlockEffect = "Odblokuj: Efekt";
        public const string ActionUnlockTraining = "Odblokuj: Trening";
        public const string ActionUnlockMotivationTalk = "Odblokuj: Rozmowa motywacyjna";
        public const string ActionUnlockChallange = "Odblokuj: Challenge";
        public const string ActionUnlockAchievements = "Odblokuj: Osiągnięcia opis ";
        public const string ActionOpenAcademy = "Otwarcie akademii";
        public const string ActionShowAds = "Wyświetlenie reklamy";
        public const string ActionHideAds = "Schowanie reklamy";
        public const string ActionAdsClick = "Kliknięcie reklamy";
        public const string ActionShow = "Wyświetlenie";
        /// <summary>
        /// Contains a {0} placeholder and must go through string.Format before being sent;
        /// otherwise the braces reach the report literally.
        /// </summary>
        public const string ActionCapturedAchievements = "Zdobyto: {0}";
        public const string ActionEveryDayPointsGetReward = "Zdobyto: Nagroda dzienna";
        public const string ActionStartingLineUp = "Skład początkowy";

        public const string LabelBannerMainMenu = "Banner: Menu główne";
        public const string LabelContinue = "Kontynuacja";
        public const string LabelNew = "Nowy";
        public const string LabelOn = "Wł";
        public const string LabelOff = "Wył";
        public const string LabelPL = "PL";
        public const string LabelEN = "ENG";

        /// <summary>
        /// One label per DifficultyLevel value, returned by ReportHelper.DifficultyLabel and passed
        /// directly by ReportWonMatch and ReportLostMatch.
        /// </summary>
        public const string LabelEasy = "Łatwy";
        public const string LabelNormal = "Normalny";
        public const string LabelHard = "Trudny";
        /// <summary>
        /// Match-length labels that ReportHelper.LengthLabel returns for set lengths 12, 18 and 25
        /// respectively.
        /// </summary>
        public const string LabelShort = "Krótki";
        public const string LabelMedium = "Średni";
        public const string LabelRealistic = "Realistyczny";
        /// <summary>
        /// ReportTeamsDistribution sends LabelRandom for true and LabelOfficial for false.
        /// </summary>
        public const string LabelRandom = "Losowy";
        public const string LabelOfficial = "Oficjalny";
        public const string LabelValbeVo = "Northwind Games";
        public const string LabelPrivacyPolicy = "Polityka prywatności";

        /// <summary>
        /// One label per MoreGames enum entry, picked by the switch in
        /// ReportHelper.ReportMoreGamesButtonClick.
        /// </summary>
        public const string LabelBomber = "Bomber";
        public const string LabelAnotherDream = "Another Dream";
        public const string LabelTappingDots = "Tapping Dots";
        public const string LabelD39 = "Defense 39";
        public const string LabelScanner = "Skaner dokumentów";

        /// <summary>
        /// Defeat labels by the stage where the player went out; ReportGameOver sends
        /// LabelDefeatPlayoffs from this group.
        /// </summary>
        public const string LabelDefeatGroup = "Porażka w grupie";
        public const string LabelDefeatPlayoffs = "Porażka w barażach";
        public const string LabelDefeatQuarterFinal = "Porażka w ćwierćfinale";
        public const string LabelDefeatSemiFinal = "Porażka w półfinale";

        /// <summary>
        /// Final placings chosen by ReportTournamentPlace: first or second from the final match,
        /// third or fourth from the third-place match.
        /// </summary>
        public const string LabelFourthPlace = "Miejsce 4";
        public const string LabelThirdPlace = "Miejsce 3";
        public const string LabelSecondPlace = "Miejsce 2";
        public const string LabelFirstPlace = "Miejsce 1";

        public const string LabelDefeat = "Przegrana";
        public const string LabelWin = "Wygrana";

        public const string LabelPlayoffs = "Baraże";
        public const string LabelDirectPromo = "Awans bezpośredni";

        public const string LabelMotivationTalk = "Rozmowa motywacyjna";
        
        /// <summary>
        /// Source labels come in Cash and Bar variants per item; ReportShowAds picks between the
        /// two motivation-talk variants by whether the popup was opened from the bar.
        /// </summary>
        public const string LabelSourceMainMenu = "Menu główne";
        public const string LabelSourceCashTeam = "Brak środków: Drużyna";
        public const string LabelSourceCashStadium = "Brak środków: Stadion";
        public const string LabelSourceCashBall = "Brak środków: Piłka";
        public const string LabelSourceCashEffect = "Brak środków: Efekt";
        public const string LabelSourceCashTraining = "Brak środków: Trening";
        public const string LabelSourceCashMotivationTalk = "Brak środków: Rozmowa motywacyjna";
        public const string LabelSourceCashChallange = "Brak środków: Challenge";
        public const string LabelSourceCashAchievements = "Brak środków: Osiągnięcia";
        public const string LabelSourceBarTeam = "Banner: Drużyna";
        public const string LabelSourceBarStadium = "Banner: Stadion";
        public const string LabelSourceBarBall = "Banner: Piłka";
        public const string LabelSourceBarEffect = "Banner: Efekt";
        public const string LabelSourceBarTraining = "Banner: Trening";
        public const string LabelSourceBarMotivationTalk = "Banner: Rozmowa motywacyjna";
        public const string LabelSourceTechnicalBreak = "Banner: Przerwa techniczna";
        public const string LabelSourceBarChallenge = "Banner: Challenge";
        public const string LabelSourceBarMatchSummary = "Banner: Scena przedmeczowa";
        public const string LabelSourceBarAchievements = "Banner: Osiągnięcia";
        public const string LabelSourcePause = "Pauza: Scena meczowa";

        /// <summary>
        /// Picked by ReportUnlockMotivationTalk and ReportUnlockChallenge from the current game's
        /// CompetitionType.
        /// </summary>
        public const string LabelQuickMatch = "Szybki mecz";
        public const string LabelTournament = "Turniej";
        /// <summary>
        /// Format string with one placeholder, filled by ReportGetReward with the day number.
        /// </summary>
        public const string LabelDay = "Dzień {0}";

        public const string LabelOpenScreen = "Otwarcie ekranu";
        public const string LabelPlayerChanges = "Zmiana zawodników";
        /// <summary>
        /// Phase labels for ReportTournamentMatchStarted; the playoff stage uses LabelPlayoffs and
        /// the third-place match uses LabelThirdPlace from the placings group.
        /// </summary>
        public const string LabelGroup = "Faza grupowa";
        public const string LabelQuarterfinals = "Ćwierćfinały";
        public const string LabelSemifinals = "Półfinały";
        public const string LabelFinal = "Finał";
        #endregion

        #region Statics Functions
        /// <summary>
        /// Single send point for every event; label defaults to an empty string and value to 0 when
        /// callers omit them.
        /// </summary>
        public static void ReportEvent(string category, string action, string label = "", long value = 0)
        {
            // The try covers both the instance lookup and LogEvent, so any exception from the
            // analytics side is logged through Debug.LogError and the caller carries on.
            try
            {
                if (!_reportEnable)
                {
                    return;
                }
                GoogleAnalyticsV4.getInstance().LogEvent(category, action, label, value);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }
        #endregion
        #region Static propierites

        public static bool IsTutorialCompleted
        {
            get
            {
                // True only when the stored int is exactly 1; the default of 0 covers a missing
                // key, so a fresh install reads false.
                return PlayerPrefs.GetInt(KEY_TUTORIAL_COMPLETED,0) == 1;
            }
        }

        public static void SetTutorialCompleted()
        {
            // Writes 1 through PlayerPrefs; this class has no method that sets the flag back to 0.
            PlayerPrefs.SetInt(KEY_TUTORIAL_COMPLETED, 1);
        }


        #endregion
    }
}

/*
 * Once per app session, checks at scene start whether edited teams or existing saves call for
 * restoring the default teams, and asks the player through a two-button dialog. A PlayerPrefs
 * flag, set after any restore, stops the check in later sessions; in debug builds the inspector
 * toggle can ignore that flag. Invalid saves are removed before the save count is read. When no
 * team is modified and no saves exist, defaults are restored without asking.
 */
using UnityEngine;

namespace Assets.PelraNor.SaveGameState.Scripts
{
    public class TeamsDataValidator : MonoBehaviour
    {
        private const string TEAMS_MODIFIED_WITH_SAVES_RESTORE_QUESTION = "TEAMS_MODIFIED_WITH_SAVES_RESTORE_QUESTION";

        private const string TEAMS_MODIFIED_WITHOUT_SAVES_RESTORE_QUESTION =
            "TEAMS_MODIFIED_WITHOUT_SAVES_RESTORE_QUESTION";

        private const string TEAMS_UNMODIFIED_WITH_SAVES_RESTORE_QUESTION =
            "TEAMS_UNMODIFIED_WITH_SAVES_RESTORE_QUESTION";

        private const string PERSISTENT_RESTORATION_FLAG = "playerRestoredDefaultsTeamsWhenRequired";

        /// <summary>
        /// Static, so it survives scene reloads. It is set before the managers are looked up, so a
        /// missing manager still uses up the session's one check.
        /// </summary>
        private static bool _displayedInSession;

        [SerializeField] private DialogTwoButtonsController _popup;

        private GameSaveManager _gameSaveManager;
        private TeamsDataManager _teamsDataManager;

        [SerializeField] private bool _ignorePersistentFlag;

        private void Start()
        {
            var devMode = Debug.isDebugBuild && _ignorePersistentFlag;

            if (_displayedInSession || (IfPlayerAlreadyRestoredDefaults && !devMode))
            {
                return;
            }

            _displayedInSession = true;

            _gameSaveManager = FindObjectOfType<GameSaveManager>();
            _teamsDataManager = FindObjectOfType<TeamsDataManager>();

            if (_gameSaveManager == null || _teamsDataManager == null)
            {
                Debug.Log("<color=yellow>TeamsDataValidator:</color> Cannot find GameSaveManager or TeamsDataManager.");
                return;
            }

            _gameSaveManager.RemoveInvalidSave();

            if (IfTeamsAreChangedAndNoSavesCreated())
            {
                ShowModifiedTeamsPopup(TEAMS_MODIFIED_WITHOUT_SAVES_RESTORE_QUESTION);
            }
            else if (IfTeamsAreChangedAndSavesCreated())
            {
                ShowModifiedTeamsPopup(TEAMS_MODIFIED_WITH_SAVES_RESTORE_QUESTION);
            }
            else if (_gameSaveManager.Pr_SavedGamesData.Pr_Result.Pr_SavedGames.Count > 0)
            {
                ShowModifiedTeamsPopup(TEAMS_UNMODIFIED_WITH_SAVES_RESTORE_QUESTION);
            }
            else
            {
                RestoreTeamsAndSaves();
            }
        }

        /// <summary>
        /// PlayerPrefs.GetInt returns 0 when the key was never written, so a new install counts as
        /// not restored.
        /// </summary>
        private bool IfPlayerAlreadyRestoredDefaults => PlayerPrefs.GetInt(PERSISTENT_RESTORATION_FLAG) == 1;

        private void SetPlayerRestoredDefaults()
        {
            PlayerPrefs.SetInt(PERSISTENT_RESTORATION_FLAG, 1);
            PlayerPrefs.Save();
        }

        private bool IfTeamsAreChangedAndNoSavesCreated()
        {
            return _gameSaveManager.Pr_SavedGamesData.Pr_Result.Pr_SavedGames.Count == 0 &&
                   _teamsDataManager.IsAnyTeamModified();
        }

        private bool IfTeamsAreChangedAndSavesCreated()
        {
            return _gameSaveManager.Pr_SavedGamesData.Pr_Result.Pr_SavedGames.Count > 0 &&
                   _teamsDataManager.IsAnyTeamModified();
        }

        private void ShowModifiedTeamsPopup(string contentKey)
        {
            _popup.SetContentTranslationText(contentKey);
            _popup.Ev_Buttons += PopupResult;
            _popup.SetDialogVisible(true);
        }

        /// <summary>
        /// Unsubscribes first so this handler does not run again on later uses of the shared
        /// dialog. Any button other than POSITIVE closes the dialog without restoring and leaves
        /// the persistent flag unset, so the question returns next session.
        /// </summary>
        private void PopupResult(DialogBase dialogBase, En_DialogButtons buttons)
        {
            _popup.Ev_Buttons -= PopupResult;

            _popup.SetDialogVisible(false);

            switch (buttons)
            {
                default:

                case En_DialogButtons.NEGATIVE:

                    break;

                case En_DialogButtons.POSITIVE:

                    StoreAssets.AddStars(200);
                    RestoreTeamsAndSaves();

                    break;
            }
        }

        /// <summary>
        /// Resets the teams, empties the save list, writes it, then sets the flag. The flag is set
        /// only here, so only an actual restore stops future checks.
        /// </summary>
        private void RestoreTeamsAndSaves()
        {
            _teamsDataManager.ResetDefaults();

            _gameSaveManager.Pr_SavedGamesData.Pr_Result.Pr_SavedGames.Clear();
            _gameSaveManager.Pr_SavedGamesData.Save();

            SetPlayerRestoredDefaults();
        }
    }
}

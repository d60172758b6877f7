/*
 * Shows or hides the tutorial title text according to a serialized flag, and exposes a "player saw
 * tutorial" flag stored in PlayerPrefs so it persists between sessions.
 */
using Core;
using Core.Attributes;
using UnityEngine;
using UnityEngine.UI;
using UI;

namespace Tutorials
{
    public class TutorialsManager : CoreBehaviour
    {
        #region Inspector Items

        [SerializeField]
        private GameObject _contentPanel;

        [SerializeField]
        private InstructionPanelAnimation _instructionPanelAnimation;

        [SerializeField]
        private Text _titleText;
        
        [SerializeField]
        private Text _contentText;

        [SerializeField]
        private Text _tabToContinueText;
        
        [SerializeField]
        private bool _showTitle;
        
        [SerializeField]
        private string _titleKey;
        
        [SerializeField]
        private string _contentKey;
        
        [SerializeField]
        private bool _showInstructionIfCan;

        #endregion

        private const string KEY_PLAYER_SAW_TUTORIAL = "keyPlayerSawTutorial";
        private const string KEY_PLAYER_SAW_INSTRUCTION = "keyPlayerSawInstruction";
        
        [CoreInject]
        private GameTranslator _translator;

        #region Statics propierites

        public static bool PlayerSawTutorial
        {
            get
            {
                // GetInt without a default returns 0 for a missing key, so the flag reads false
                // until something sets it, and only a stored 1 reads true.
                return PlayerPrefs.GetInt(KEY_PLAYER_SAW_TUTORIAL) == 1;
            }
            set
            {
                PlayerPrefs.SetInt(KEY_PLAYER_SAW_TUTORIAL, value ? 1 : 0);
            }
        }
        #endregion


        #region Private functions

        private void InitTexts()
        {
            // The title object's visibility follows the _showTitle flag.
            _titleText.gameObject.SetActive(_showTitle);
        }


        #endregion
    }

}

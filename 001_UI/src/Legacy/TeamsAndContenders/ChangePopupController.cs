/*
 * Builds the substitution popup for one contender. ShowPopup turns the allowed replacement ids
 * into team contenders and titles the popup with the translated position tag of the contender
 * being replaced. It then spawns one button per candidate, each bound to the shared
 * PlayerChangesScript, and tells that script which contender is leaving. HidePopup undoes this: it
 * resets the script's selection, hides the content and destroys the spawned buttons.
 */
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Saveable;
using UI;
using Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace Legacy.TeamsAndContenders {
    public class ChangePopupController : CoreBehaviour {
        [SerializeField]
        private Text _titleText;

        [SerializeField]
        private GameObject _buttonPrefab;

        [SerializeField]
        private GameObject _buttonContent;

        [SerializeField]
        private GameObject _popupContent;

        [SerializeField]
        private PlayerChangesScript _playerChangesScript;

        [CoreInject]
        private GameTranslator _gameTranslator;

        public void ShowPopup(TeamInfo teamData, ContenderChangeDataInfo changeInfo)
        {
            List<ContenderInfo> contendersToShow = GetPlayersToShow(teamData, changeInfo);
            var contenderFromPosition = teamData.GetPlayerWithId(changeInfo.ContenderId);

            // The title comes from the contender being replaced (changeInfo.ContenderId), not from
            // any of the candidates.
            _titleText.text = _gameTranslator.Translate(contenderFromPosition.GetPlayerPositionTag()).ToUpper();

            foreach (ContenderInfo contender in contendersToShow)
            {
                var buttonObj = Instantiate(_buttonPrefab, Vector3.zero, Quaternion.identity);
                // With worldPositionStays false, the button keeps the prefab's local layout values
                // under the content parent, instead of holding on to the world position it was
                // instantiated at.
                buttonObj.GetComponent<RectTransform>().SetParent(_buttonContent.transform, false);
                buttonObj.GetComponent<ChangePlayerObj>().Init(contender, _playerChangesScript);
            }
            _popupContent.SetActive(true);

            _playerChangesScript.SetPlayerFromId(changeInfo.ContenderId);
        }

        private List<ContenderInfo> GetPlayersToShow(TeamInfo team, ContenderChangeDataInfo changeInfo)
        {
            List<int> possibleChangesIds = changeInfo.PossibleChangesWithContenderId;
            // The capacity is preset to the id count, and the result keeps the order of
            // PossibleChangesWithContenderId.
            var result = new List<ContenderInfo>(possibleChangesIds.Count);
            foreach (int id in possibleChangesIds)
            {
                result.Add(team.GetPlayerWithId(id));
            }
            return result;
        }

        public void HidePopup()
        {
            // SetPlayerFromId is called with no argument, so the id set in ShowPopup is replaced
            // by the method's default argument.
            _playerChangesScript.SetPlayerFromId();
            _popupContent.SetActive(false);
            DestroyAllChild();
        }

        /// <summary>
        /// activeInHierarchy is also false when a parent object is inactive, so this reports real
        /// visibility rather than the content's own active flag.
        /// </summary>
        public bool IsVisibile => _popupContent.activeInHierarchy;

        public void OnCloseBtnClick()
        {
            // The click event is published before the popup is torn down.
            Publish(new ButtonClickEvent());
            HidePopup();
        }

        void DestroyAllChild()
        {
            // Unity's Destroy is deferred to the end of the frame, so childCount and the child
            // indices stay stable while this loop runs, and every button is reached.
            for (int i = 0; i < _buttonContent.transform.childCount; i++)
            {
                Destroy(_buttonContent.transform.GetChild(i).gameObject);
            }
        }
    }
}

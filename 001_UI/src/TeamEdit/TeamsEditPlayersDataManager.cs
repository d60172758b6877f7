/*
 * Builds a fixed pool of fourteen name rows inside a scroll view and binds them to the contenders
 * of whichever team is shown. Init must run before OnTeamChanged, since that method indexes into
 * the row list Init creates. OnTeamChanged sorts the team's contenders by id and pairs row i with
 * contender i, so the list index is the only link between a row and its contender. When a row
 * reports an edited name, the handler uses that same index to rename the contender and notify the
 * team.
 */
using UI;
using Core;
using Core.Attributes;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Saveable;

namespace TeamEdit
{
    public class TeamsEditPlayersDataManager : CoreBehaviour
    {
        [SerializeField]
        private GameObject _prefabRow;
        [SerializeField]
        private RectTransform _rectTransform;
        [SerializeField]
        private ScrollRect _scrollRect;

        [CoreInject]
        private GameTranslator _gameTranslator;

        private List<TeamsEditPlayerEdit> _namesSlots;

        private TeamInfo _team;

        private List<ContenderInfo> _contenders;

        /// <summary>
        /// The scroll position is set between two forced canvas updates, so the layout of the newly
        /// added rows is computed first and the value 1, the top of the list, is applied to the
        /// final layout.
        /// </summary>
        public void Init()
        {
            InitRows();
            Canvas.ForceUpdateCanvases();
            _scrollRect.verticalNormalizedPosition = 1;
            Canvas.ForceUpdateCanvases();
        }

        void InitRows()
        {
            // Teams passed to OnTeamChanged must have at most fourteen contenders, since rows are
            // picked by contender index.
            _namesSlots = new List<TeamsEditPlayerEdit>(14);
            for (int i = 0; i < 14; i++)
            {
                _namesSlots.Add(InitRow());
            }
        }

        TeamsEditPlayerEdit InitRow()
        {
            var instance = Instantiate(_prefabRow, Vector3.zero, Quaternion.identity);
            // worldPositionStays is false, so the row's placement comes from its new parent rather
            // than the world origin it was created at.
            instance.GetComponent<RectTransform>().SetParent(_rectTransform, false);
            var result = instance.GetComponent<TeamsEditPlayerEdit>();
            // Every row reports to the same handler, which finds the row's position in
            // _namesSlots.
            result.NameEdited += OnTeamsEditPlayerNameEdited;
            return result;
        }

        void OnTeamsEditPlayerNameEdited(TeamsEditPlayerEdit editPlayerEdit, string newTeam)
        {
            // A row that is not in the list, or that lies beyond the team size, is ignored.
            var index = _namesSlots.IndexOf(editPlayerEdit);
            if (index != -1 && index < _contenders.Count)
            {
                var contender = _contenders[index];
                contender.Name = newTeam;
                _team.OnPlayerNameChanged(contender);
            }
        }

        public void OnTeamChanged(TeamInfo team)
        {
            _team = team;

            // The dictionary values are copied into a new list, so sorting does not touch the
            // team's collection. Example: contender ids 7, 3, 5 fill rows 0, 1, 2 with ids 3, 5,
            // 7.
            List<ContenderInfo> contenders = new List<ContenderInfo>(_team.Contenders.Values);
            //order contenders by id
            contenders.Sort((x, y) => x.Id.CompareTo(y.Id));

            this._contenders = contenders;
            // Rows past the team's size are hidden.
            for (int i = 0; i < contenders.Count; i++)
            {
                ContenderInfo contender = contenders[i];
                TeamsEditPlayerEdit namesSlot = _namesSlots[i];
                namesSlot.gameObject.SetActive(true);
                namesSlot.SetText(contender.Name);
                // The position label is a translation key built from the contender's position and
                // looked up through the injected translator.
                namesSlot.SetPosition(_gameTranslator.Translate(contender.GetDisplayShortPositionTag()));
            }
            for (int i = contenders.Count; i < _namesSlots.Count; i++)
            {
                _namesSlots[i].gameObject.SetActive(false);
            }
        }
    }
}

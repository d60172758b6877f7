/*
 * Unity view for the tournament picker, driven by LoadingTournamentViewModel through PropertyBind
 * setters. Writing _reloadTournamentSlot rebuilds the grid. It destroys the records from the
 * previous build, reads the current gender from the scene parameters, and spawns one record per
 * competition type available for tournaments with that gender. Each record is initialised with the
 * slot id and its competition type. _showContent only toggles the content object. On Awake the
 * whole object starts inactive, with content hidden and full alpha.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Attributes;
using Core.Collections;
using Development.Logging;
using MVVM;
using UnityEngine;
using UI.MainMenu.LoadingSavedGames;
using Saveable;
using Rules;

namespace UI.MainMenu
{
    public class LoadingTournamentView : View<LoadingTournamentViewModel>
    {
        #region inspector_fields
        
        [SerializeField]
        private GameObject _content;
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private RectTransform _grid;
        [SerializeField]
        private GameObject _tournamentGameRecord;
        [CoreInject]
        private GameSaveManager _gameSaveManager;

        #endregion
        
        #region PropertyBinds

        /// <summary>
        /// The getter always returns false. Only the setter matters, because the view model pushes
        /// values into it.
        /// </summary>
        [PropertyBind]
        private bool _showContent
        {
            get { return false;}
            set
            {
                _content.SetActive(value);
            }
        }
        
        #endregion

        #region private_methods

        /// <summary>
        /// This list holds the records spawned by the last rebuild, so the next rebuild can destroy
        /// them. A capacity of 5 is only the initial size.
        /// </summary>
        private readonly List<GameObject> _spawnedRecordsObjects = new List<GameObject>(5);

        [PropertyBind]
        private int _reloadTournamentSlot
        {
            get { return 0;}
            set
            {
                try
                {
                    // Old records are destroyed first, so repeated reloads don't stack duplicates
                    // in the grid.
                    _spawnedRecordsObjects.Each(Destroy);
                    _spawnedRecordsObjects.Clear();

                    // A missing or mistyped "currentGender" parameter throws here. The catch below
                    // logs it, and the grid is left empty.
                    Gender.GenderType genderType = (Gender.GenderType)CoreSceneManager.GetParam("currentGender");
                    List<CompetitionType> competitionTypes = GameSaveManager.GetCompetitionTypeByGameTypeAndGender(Match.MatchType.Tournament, genderType);
                    for (int i = 0; i < competitionTypes.Count; i++)
                    {
                        GameObject gameObject = Instantiate(_tournamentGameRecord, Vector3.zero, Quaternion.identity, _grid);
                        _spawnedRecordsObjects.Add(gameObject);
                        gameObject.GetComponent<TournamentSavedGameRecord>().Init(value, competitionTypes[i]);
                    }
                }
                catch (Exception e)
                {
                    CoreLogger.Log(this, $"Exception occur during '_reloadTournamentSlot' property change. \n{e}", LogLevel.Error);
                }
                
            }
        }
        #endregion

        /// <summary>
        /// The view starts fully hidden: the object is deactivated and the content is off until the
        /// view model shows it.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            _canvasGroup.alpha = 1;
            _content.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}

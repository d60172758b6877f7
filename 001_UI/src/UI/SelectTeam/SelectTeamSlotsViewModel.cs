/*
 * Supplies the team slot view with the teams and store team products it shows during team
 * selection. Initialize reads an optional "currentGender" scene parameter, which defaults to MEN.
 * It then loads the teams for the current competition type and that gender and calls Refresh,
 * which raises property-changed for products and teams so the bound view redraws. Picking a slot
 * by index publishes a team-changed event and a click-sound event. Slot-click events are stored
 * and forwarded to the view through a property change.
 */
using System;
using System.Collections.Generic;
using Core.Attributes;
using Core.InternalCommunication;
using Development.Logging;
using MVVM;
using Resources.ResourcesManagement;
using Saveable;

namespace UI.SelectTeam
{
    [CoreRegister]
    public class SelectTeamSlotsViewModel : ViewModelBase
    {
        private readonly TeamsDataManager _teamsDataManager;

        internal readonly GameSaveManager SaveManager;
        internal AssetBundleManager AssetBundleManager { get; set; }
        internal List<TeamInfo> Teams { get; set; }
        internal List<TeamProduct> TeamProducts { get; set; }
        private TeamSlotClickedEvent _teamSlotClickedEvent { get; set; }
        private TeamInfo _currentTeam { get; set; }

        public SelectTeamSlotsViewModel(GameSaveManager saveManager, TeamsDataManager teamsDataManager,
            VirtualStoreAssets virtualStoreAssets, AssetBundleManager assetBundleManager)
        {
            // Errors are logged, not thrown; if GetTeams throws, SaveManager and _teamsDataManager
            // are never assigned, and Initialize then fails when it reads them.
            try
            {
                AssetBundleManager = assetBundleManager;
                TeamProducts = virtualStoreAssets.GetTeams();
                SaveManager = saveManager;
                _teamsDataManager = teamsDataManager;
            }
            catch (Exception ex)
            {
                CoreLogger.Log(this, $"Exception occur during constructing SelectTeamSlotsViewModel. \n{ex}", LogLevel.Error);
            }
        }

        /// <summary>
        /// Teams is filled only by Initialize, so the index must be a valid position in that list;
        /// the sound event gets false for slot 0 and true for any other slot.
        /// </summary>
        public void SelectTeamBySlotId(int index)
        {
            _currentTeam = Teams[index];
            CoreGameEventsManager.Publish(this, new TeamChangedEvent(_currentTeam));
            CoreGameEventsManager.Publish(this, new Sounds.ButtonClickEvent(index != 0));
        }

        public override void Initialize()
        {
            base.Initialize();
            var gender = Gender.GenderType.MEN;
            // The parameter value is cast straight to GenderType, so whoever sets "currentGender"
            // must store a GenderType.
            if (CoreSceneManager.ContainsParam("currentGender"))
                gender =
                    (Gender.GenderType)CoreSceneManager.GetParam("currentGender");

            Teams = _teamsDataManager.GetTeamByCompetitionType(SaveManager.CurrentCompetition.Value.CompetitionType,
                gender);
            Refresh();
        }

        [CoreRegisterEventHandler(typeof(TeamSlotClickedEvent))]
        private void OnEventTeamSlotClicked(object sender, EventArgs arg)
        {
            // If the argument is not a TeamSlotClickedEvent, the `as` cast stores null and that
            // null is still pushed to the view.
            _teamSlotClickedEvent = arg as TeamSlotClickedEvent;
            FireOnPropertyChanged(() => _teamSlotClickedEvent);
        }

        public override void Refresh()
        {
            base.Refresh();
            FireOnPropertyChanged(() => TeamProducts);
            FireOnPropertyChanged(() => Teams);
        }
    }
}

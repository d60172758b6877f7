/*
 * Offers three match lengths, each a pair of set length and tie-break length: 12/8, 18/12 and
 * 25/15. At construction it builds a translated description label for each pair, including the
 * currency rewards for a normal win and a tournament win. Refresh then announces those fixed
 * labels. Choosing a length writes the pair to the current competition, saves it and opens team
 * selection. Back, from the button or the hardware key, returns to the previous scene.
 */
using System.Linq.Expressions;
using Core.Attributes;
using Core.InternalCommunication;
using Saveable;
using Sounds;
using UnityEngine;

namespace UI.MatchLength
{
	[CoreRegister]
	public class MatchLengthViewModel : MVVM.ViewModelBase
	{
		/// <summary>
		/// One key formats all three labels, with four arguments in order: set length, tie-break
		/// length, victory reward and tournament victory reward.
		/// </summary>
		private const string LENGTH_DESCRIPTION_KEY = "GAME_LENGTH_DESCRIPTION";
		private readonly GameSaveManager _gameSaveManager;
		private string _shortLabel { get; set; }
		private string _mediumLabel { get; set; }
		private string _realisticLabel { get; set; }

		/// <summary>
		/// Marks the event Consumed before navigating back; the as-cast expects the
		/// HardwareBackButtonEvent that the attribute registers for.
		/// </summary>
		[CoreRegisterEventHandler(typeof(HardwareBackButtonEvent))]
		private void OnHardwareButtonClickEvent(object sender, System.EventArgs arg)
		{
			(arg as HardwareBackButtonEvent).Consumed = true;
			OnBackButtonClick();
		}

		public MatchLengthViewModel(GameSaveManager gameSaveManager, GameTranslator gameTranslator)
		{
			_gameSaveManager = gameSaveManager;
			
			// These number pairs must stay in step with the SetLength calls in the click handlers,
			// or a label will describe a length other than the one applied.
			_shortLabel = gameTranslator.Translate(LENGTH_DESCRIPTION_KEY, 12, 8, 
				VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_victory_short"),
				VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_turnament_victory_short"));
			
			_mediumLabel = gameTranslator.Translate(LENGTH_DESCRIPTION_KEY, 18, 12, 
				VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_victory_normal"),
				VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_turnament_victory_normal"));
			
			_realisticLabel = gameTranslator.Translate(LENGTH_DESCRIPTION_KEY, 25, 15, 
				VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_victory_long"),
				VirtualStoreAssets.GetVirtualCurrencyAmountFromAction("currency_from_turnament_victory_long"));
        }

		public override void Refresh()
		{
			base.Refresh();

			// The labels are computed once in the constructor; Refresh only re-announces them, so
			// a language change needs a new view model.
			FireOnPropertyChanged(() => _shortLabel);
			FireOnPropertyChanged(() => _mediumLabel);
			FireOnPropertyChanged(() => _realisticLabel);
		}

		private void OnShortButtonClick()
		{
			SetLength(12, 8);
		}

		private void OnMediumButtonClick()
		{
			SetLength(18, 12);
		}

		private void OnRealisticButtonClick()
		{
			SetLength(25, 15);
		}
		private void OnBackButtonClick()
		{
			CoreGameEventsManager.Publish(this, new ButtonClickEvent(false));
			CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.Back));
		}

		private void SetLength(int setLength, int tieBreakLength)
		{
			CoreGameEventsManager.Publish(this, new ButtonClickEvent());
			
			// Both lengths are set on the same competition value before the single Save that
			// persists them, and only then does the scene change.
			_gameSaveManager.CurrentCompetition.Value.SetLength = setLength;
			_gameSaveManager.CurrentCompetition.Value.TieBreakLength = tieBreakLength;

			_gameSaveManager.CurrentCompetition.Save();
			CoreGameEventsManager.Publish(this, new SceneChangeEvent(SceneName.SelectTeam));
		}
	}
}

/*
 * One tournament slot button. Init registers the click handler, stores the slot id and competition
 * type, sets the translated title, and starts loading every sprite in the "tournaments" bundle.
 * When loading ends, the image shows the sprite named by the competition's image name, and the
 * whole list is kept for disposal. A click publishes a button-click event and then a slot-clicked
 * event carrying the gender stored in the "currentGender" scene parameter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Core.Reflection;
using Localization;
using Rules;
using Resources;
using Resources.ResourcesManagement;
using Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace UI.MainMenu.LoadingSavedGames
{
	public class TournamentSavedGameRecord : CoreBehaviour
	{
		[SerializeField] private Text _slotTitle;

		[SerializeField] private Image _tournamentImage;

		[SerializeField] private Button _button;
		
		[Dispose] private SmartAsset<Sprite> _tournamentSpriteHolder;
		
		[Dispose] private List<SmartAsset<Sprite>> _tournamentSpritesHolders;
		
		private int _saveSlotId;
		private CompetitionType _competitionType;

		[CoreInject] private AssetBundleManager _assetBundleManager;
		[CoreInject] private GameTranslator _gameTranslator;
		
		public void Init(int saveSlotId, CompetitionType competitionType)
		{
			// Each call to Init adds another listener, so calling Init twice makes one click
			// publish twice.
			_button.onClick.AddListener(OnSlotButtonClick);
			
			_saveSlotId = saveSlotId;
			_competitionType = competitionType;
			_slotTitle.text = _gameTranslator.Translate(_competitionType.GetCompetitionDisplayTag());
			StartCoroutine(LoadSprites());
		}

		private IEnumerator LoadSprites()
		{
			yield return _assetBundleManager.GetAllAssetsFromBundleAsync<Sprite>("tournaments",  OnSpritesLoaded);
		}

		private void OnSpritesLoaded(List<SmartAsset<Sprite>> sprites)
		{
			// The full list is kept, not just the chosen sprite, so every loaded asset is disposed
			// with this object.
			_tournamentSpritesHolders = sprites;
			_tournamentImage.sprite = _tournamentSpritesHolders.FirstOrDefault(s =>
				s.Value.name == _competitionType.GetCompetitionImageName()).Value;
		}
		
		public void OnSlotButtonClick()
		{
			Publish(new ButtonClickEvent(true));
			// The gender is read when the button is clicked, not during Init. The parameter must
			// hold a boxed GenderType for the cast to succeed.
			Publish(new TournamentGameSlotClickedEvent(_competitionType, _saveSlotId,
				(Gender.GenderType) CoreSceneManager.GetParam("currentGender")));
		}
	}
}

/*
 * Drives a paged tutorial built on a HorizontalScrollSnap. The Next and Previous buttons move
 * between pages, the title label follows the page, and reaching the last page records tutorial
 * completion and an achievement. Next on the last page, or the hardware back button, returns to
 * the main menu. Every click path publishes a click sound event, including clicks that are ignored
 * while the snap is still animating.
 */
using System;
using Achievements;
using Analytics;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Sounds;
using UI.Controls;
using UI.MainMenu;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UI.Tutorial
{
	public class TutorialSceneManager : CoreBehaviour
	{
		[SerializeField] private HorizontalScrollSnap _horizontalScrollSnap;
		[SerializeField] private Button _previewButton;
		[SerializeField] private Button _nextButton;
		[SerializeField] private Transform _content;
		[SerializeField] private Text _sceneTitleLabel;
		[CoreInject] private GameTranslator _gameTranslator;
		[CoreInject] private AchievementsManager _achievementsManager;

		/// <summary>
		/// Indexed by page number, so the order must match the child order under _content.
		/// </summary>
		private readonly string[] _screenTitlesTags =
		{
			"TUTORIAL_1_TITLE",
			"TUTORIAL_2_TITLE",
			"TUTORIAL_3_TITLE",
			"TUTORIAL_4_TITLE",
			"TUTORIAL_5_TITLE",
			"TUTORIAL_6_TITLE",
			"TUTORIAL_TRICKS_TITLE",
			"TUTORIAL_7_TITLE",
			"TUTORIAL_8_TITLE",
			"TUTORIAL_9_TITLE",
			"TUTORIAL_10_TITLE"
		};

		private int _screenCount;

		private void Start()
		{
			_sceneTitleLabel.text = _gameTranslator.Translate(_screenTitlesTags[0]);
			// The page count comes from the content's children, not from the tag array.
			_screenCount = _content.childCount;
			_previewButton.gameObject.SetActive(false);
			_nextButton.onClick.AddListener(OnNextButtonClicked);
			_previewButton.onClick.AddListener(OnPreviewButtonClicked);
			_horizontalScrollSnap.OnSelectionPageChangedEvent.AddListener(OnScreenChanged);
		}
		
		[CoreRegisterEventHandler(typeof(HardwareBackButtonEvent), false)] 
		private void OnHardwareBackButtonEvent(object sender, EventArgs arg) 
		{
			(arg as HardwareBackButtonEvent).Consumed = true;
			OnBackButtonClicked();
		}

		private void OnBackButtonClicked()
		{
			Publish(new ButtonClickEvent(true));
			Publish(new SceneChangeEvent(SceneName.MainMenu));
		}

		private void OnNextButtonClicked()
		{
			// Lerp is true while the snap is still moving; the click is ignored but still makes a
			// sound.
			if (_horizontalScrollSnap.Lerp)
			{
				Publish(new ButtonClickEvent(true));
				return;
			}
			
			// Example: 11 children put the last page at index 10, where Next leaves the tutorial
			// instead of scrolling.
			if (_horizontalScrollSnap.CurrentPage == _screenCount - 1)
			{
				OnBackButtonClicked();
				return;
			}
			_horizontalScrollSnap.NextScreen();
		}

		private void OnPreviewButtonClicked()
		{
			if (_horizontalScrollSnap.Lerp || _horizontalScrollSnap.CurrentPage == 0)
			{
				Publish(new ButtonClickEvent(true));
				return;
			}
			_horizontalScrollSnap.PreviousScreen();
		}

		private void OnScreenChanged(int currentPage)
		{
			Publish(new ButtonClickEvent(true));
			if (_horizontalScrollSnap.CurrentPage == _screenCount - 1)
			{
				// Completion is recorded and reported once, but the achievement event is sent on
				// every arrival at the last page.
				if (!GAHelper.IsTutorialCompleted)
				{
					GAHelper.SetTutorialCompleted();
					ReportHelper.ReportTutorialCompleted();
				}
				_achievementsManager.OnAchievementEvent(AchievementInfo.CreateHowToPlay());
			}

			// An out-of-range page blanks the title instead of indexing past the array.
			if (currentPage >= 0 && currentPage <= _screenCount - 1)
			{
				_sceneTitleLabel.text = _gameTranslator.Translate(_screenTitlesTags[currentPage]);
			}
			else
			{
				_sceneTitleLabel.text = string.Empty;
			}

			_previewButton.gameObject.SetActive(currentPage != 0);
		}
	}
}

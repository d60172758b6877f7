/*
 * Tests the MVVM views and the translator without any scene. Each view test builds an inactive
 * GameObject, adds the view, fills its serialized fields by reflection through SetField, and only
 * then activates the object, so the view wakes with its references in place. The view is then
 * driven by published events or button clicks and by stepping engine frames. The literal English
 * expectations rest on the English language set in the constructor.
 */
using System;
using System.Reflection;
using Core.DI;
using Localization;
using UI;
using UI.Controls;
using UI.EveryDayPoints;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Tests in one xUnit collection do not run in parallel, which these need because the container
	/// and the engine host are shared static state.
	/// </summary>
	[Collection("Game")]
	public class MvvmTests
	{
		private readonly GameTranslator _translator;

		public MvvmTests()
		{
			// Runs before each test, since xUnit makes a new instance per test: the host is reset
			// and the build scenes are set before God.Create builds the container.
			EngineHost.Reset();
			EngineHost.SetBuildScenes(Enum.GetNames(typeof(SceneName)));
			God.Create();
			_translator = God.PrayFor<GameTranslator>();
			new LanguagesManager.SetGameLanguageEvent(GameLanguage.ENG).Publish();
		}

		private static T NewComponent<T>(string name) where T : Component
		{
			return new GameObject(name).AddComponent<T>();
		}

		/// <summary>
		/// Fills a serialized field as the scene would before the behaviour wakes.
		/// </summary>
		private static void SetField(object target, string name, object value)
		{
			// Walks from the runtime type up through the base types, because a DeclaredOnly lookup
			// sees only the fields that type itself declares; the most derived declaration of the
			// name wins. With no match anywhere it throws, so a renamed field fails the test
			// instead of leaving a reference unset.
			for (Type l_type = target.GetType(); l_type != null; l_type = l_type.BaseType)
			{
				FieldInfo l_field = l_type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (l_field != null)
				{
					l_field.SetValue(target, value);
					return;
				}
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		[Fact]
		public void InstructionViewShowsTheViewModelsTextsAndItsButtonHidesIt()
		{
			var l_panel = new GameObject("instruction");
			// Deactivated before the view is added, so the view's awake waits until SetField has
			// filled its references.
			l_panel.SetActive(false);
			var l_view = l_panel.AddComponent<InstructionView>();
			var l_hideButton = NewComponent<Button>("hide");
			var l_title = NewComponent<Text>("title");
			var l_content = NewComponent<Text>("content");
			SetField(l_view, "_canvasGroup", l_panel.GetComponent<CanvasGroup>());
			SetField(l_view, "_hideButton", l_hideButton);
			SetField(l_view, "_title", l_title);
			SetField(l_view, "_content", l_content);

			// A panel with no one-time help hides itself on awake and waits to be asked for.
			l_panel.SetActive(true);
			Assert.False(l_panel.activeSelf);

			// Show is called on the type. The texts are checked both against the translator and
			// against the literal English title.
			InstructionView.Show(InstructionType.Achievement);
			Assert.True(l_panel.activeSelf);
			Assert.Equal(_translator.Translate("ACHIEV_INSTRUCTION_TITLE"), l_title.text);
			Assert.Equal(_translator.Translate("ACHIEV_INSTRUCTION_MESSAGE"), l_content.text);
			Assert.Equal("Achievements", l_title.text);

			// The button calls the view model, which hides the panel after its fade-out.
			l_hideButton.onClick.Invoke();
			// Still active right after the click, because hiding waits for the fade; ten frames of
			// 0.1 each let the fade finish.
			Assert.True(l_panel.activeSelf);
			EngineHost.RunFrames(10, 0.1f);
			Assert.False(l_panel.activeSelf);
		}

		[Fact]
		public void TopBarInstructionButtonCanBeClickedOnlyWhileTheViewModelSaysSo()
		{
			var l_bar = new GameObject("topbar");
			l_bar.SetActive(false);
			var l_view = l_bar.AddComponent<TopBarView>();
			var l_instructionButton = NewComponent<Button>("instruction");
			var l_title = NewComponent<Text>("title");
			SetField(l_view, "_backButton", NewComponent<Button>("back"));
			SetField(l_view, "_instructionButton", l_instructionButton);
			SetField(l_view, "_greenButton", NewComponent<Button>("green"));
			SetField(l_view, "_backButtonImage", NewComponent<Image>("backImage"));
			SetField(l_view, "_title", l_title);
			l_bar.SetActive(true);
			// Before any reload event the instruction button is not interactable.
			Assert.False(l_instructionButton.interactable);

			new TopBarViewModel.ReloadTopBarEvent("Teams", true, false).Publish();
			Assert.Equal("Teams", l_title.text);
			Assert.True(l_instructionButton.interactable);

			// Only the second argument changed between the two events, and that change alone flips
			// the button.
			new TopBarViewModel.ReloadTopBarEvent("Teams", false, false).Publish();
			Assert.False(l_instructionButton.interactable);
		}

		[Fact]
		public void GameTranslatorFollowsTheGameLanguageAndGivesUnknownKeysBack()
		{
			new LanguagesManager.SetGameLanguageEvent(GameLanguage.PL).Publish();
			Assert.Equal("Szybki mecz", _translator.Translate("QUICK_MATCH"));
			Assert.Equal("pl-PL", LanguagesManager.CurrentLanguageLocale);

			new LanguagesManager.SetGameLanguageEvent(GameLanguage.ENG).Publish();
			Assert.Equal("Quick match", _translator.Translate("QUICK_MATCH"));
			// The four numbers fill the text's placeholders in order.
			Assert.Equal("Sets to 12 points, tie-break to 8. Win: 20 stars, tournament win: 100 stars.",
				_translator.Translate("GAME_LENGTH_DESCRIPTION", 12, 8, 20, 100));

			Assert.Equal("NO_SUCH_KEY", _translator.Translate("NO_SUCH_KEY"));
		}

		[Fact]
		public void PopupShowsRequestsInTurnAndHandsEachAnswerBack()
		{
			var l_popupObject = new GameObject("popup");
			l_popupObject.SetActive(false);
			var l_view = l_popupObject.AddComponent<PopupView>();
			var l_negative = NewComponent<Button>("negative");
			var l_positive = NewComponent<Button>("positive");
			var l_message = NewComponent<Text>("message");
			var l_neverShowAgain = NewComponent<Toggle>("never");
			SetField(l_view, "_panel", l_popupObject.AddComponent<RectTransform>());
			SetField(l_view, "_title", NewComponent<Text>("title"));
			SetField(l_view, "_message", l_message);
			SetField(l_view, "_positiveButton", l_positive);
			SetField(l_view, "_negativeButton", l_negative);
			SetField(l_view, "_cancelButton", NewComponent<Button>("cancel"));
			SetField(l_view, "_backgroundButton", NewComponent<Button>("background"));
			SetField(l_view, "_positiveButtonText", NewComponent<Text>("positiveText"));
			SetField(l_view, "_negativeButtonText", NewComponent<Text>("negativeText"));
			SetField(l_view, "_neverShowAgainToggle", l_neverShowAgain);
			l_popupObject.SetActive(true);

			PopupResult l_first = null;
			PopupResult l_second = null;
			// Both requests are published before any answer. The first has no title and asks for
			// the checkbox.
			new ShowPopupEvent(PopupOptions.PositiveNegative, null, "QUICK_MATCH", r => l_first = r) { ShowNeverShowAgainCheckbox = true }.Publish();
			new ShowPopupEvent(PopupOptions.Positive, "TOURNAMENT", "TOURNAMENT", r => l_second = r).Publish();

			Assert.True(l_popupObject.activeSelf);
			Assert.Equal("Quick match", l_message.text);
			// The PositiveNegative option shows the negative button; the Positive option of the
			// second request hides it.
			Assert.True(l_negative.gameObject.activeSelf);

			l_neverShowAgain.isOn = true;
			l_negative.onClick.Invoke();
			Assert.Equal(PopupResultType.Negative, l_first.ResultType);
			// The toggle's state, set before the click, comes back in the first result.
			Assert.True(l_first.NeverShowAgain);

			// The second request waited for the first answer.
			Assert.Null(l_second);
			Assert.Equal("Tournament", l_message.text);
			Assert.False(l_negative.gameObject.activeSelf);
			l_positive.onClick.Invoke();
			Assert.Equal(PopupResultType.Positive, l_second.ResultType);
			Assert.False(l_second.NeverShowAgain);
			// Once the last queued request is answered, the popup deactivates itself.
			Assert.False(l_popupObject.activeSelf);
		}
	}
}

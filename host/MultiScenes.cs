// The start's stand-in for what the editor wired by hand in the multiplayer quick match's scenes (team choice,
// waiting room, the networked match): the team carousel and its slot prefab, and the match scene's parts that the
// generic fill of SceneObjects can't give.
using System;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	internal static class MultiScenes
	{
		/// <summary>
		/// The networked match scene: the multiplayer mode set first, then the match scene's objects (MatchScenes) with
		/// the pause that goes through the match server in place of the single-player pause and its debug panel, the
		/// serve countdown and the rotators for the top player.
		/// </summary>
		internal static readonly string[] GameMultiplayerClasses = new[] { "Multi.MultiplayerSceneInitializer" }
			.Concat(MatchScenes.GameClasses.Where(c => c != "UI.DebugUI.DebugPanel")
				.Select(c => c == "Legacy.GameScene.PauseManager" ? "Legacy.GameScene.PauseManagerMulti" : c))
			.Concat(new[] { "Multi.MultiServeTimeoutDisplay", "Multi.DefaultRotator", "Multi.GameDetailsRotator" })
			.ToArray();

		internal static void Arrange(SceneName scene, Dictionary<string, Component> created)
		{
			try
			{
				switch (scene)
				{
					case SceneName.SelectTeamMulti:
						ArrangeSelectTeamMulti(created);
						break;
					case SceneName.GameMultiplayer:
						ArrangeGameMultiplayer(created);
						break;
				}
			}
			catch (Exception l_exception)
			{
				Console.WriteLine("[host] " + scene + ": arranging failed: " + l_exception);
			}
		}

		/// <summary>
		/// One carousel (its scroll content holds the team slots) serves the team picker, the slots and the skill
		/// view, whose choose button joins the match server. It wakes before the slots view fills it.
		/// </summary>
		private static void ArrangeSelectTeamMulti(Dictionary<string, Component> created)
		{
			Component l_view = created["SelectTeamMultiplayerView"];
			Component l_slotsView = created["SelectTeamSlotsView"];
			var l_snap = SceneObjects.Field<Component>(l_slotsView, "_scrollSnap");
			var l_slots = SceneObjects.Field<RectTransform>(l_slotsView, "_slotsParent");
			l_slots.SetParent(l_snap.transform, false);
			l_snap.GetComponent<UnityEngine.UI.ScrollRect>().content = l_slots;
			l_snap.transform.SetParent(l_view.transform, false);
			foreach (Component l_owner in new[] { l_view, created["SelectedTeamSkillView"] })
			{
				SceneObjects.Field<Component>(l_owner, "_scrollSnap").gameObject.SetActive(false);
				SceneObjects.SetField(l_owner, "_scrollSnap", l_snap);
			}
			SceneObjects.Field<Component>(l_view, "_selectTeamSlotsView").gameObject.SetActive(false);
			SceneObjects.SetField(l_view, "_selectTeamSlotsView", l_slotsView);
			GameObject l_slot = SceneObjects.Prefab("UI.SelectTeam.TeamSlot");
			Component l_teamSlot = l_slot.GetComponent<UI.SelectTeam.TeamSlot>();
			SceneObjects.Field<Component>(l_teamSlot, "_scrollSnap").gameObject.SetActive(false);
			SceneObjects.SetField(l_teamSlot, "_scrollSnap", l_snap);
			SceneObjects.SetField(l_slotsView, "_teamSlotPrefab", l_slot);
			// The choose and unlock buttons fade in and out.
			foreach (string l_button in new[] { "_chooseButton", "_unlockButton" })
			{
				SceneObjects.Field<Component>(created["SelectedTeamSkillView"], l_button).gameObject.AddComponent<CanvasGroup>();
			}
			SceneObjects.Stars(created);
		}

		/// <summary>
		/// The networked match: the rules' initializer and the crosshairs (each told whose it is) set to multiplayer; the pause button (wired to
		/// OnPauseButtonClick, shown when the serve is prepared), the player's own pause panel with its continue,
		/// save-and-close and effects buttons, and the panel shown when the other player paused, with its continue
		/// button; the panels, the pending-pause indicator and the serve countdown start hidden. The rotators turn
		/// parts of the score board for the top player.
		/// </summary>
		private static void ArrangeGameMultiplayer(Dictionary<string, Component> created)
		{
			SceneObjects.SetField(created["MatchRulesInitializer"], "_isMultiplayer", true);
			SceneObjects.SetField(created["CrosshairsManager"], "_isMultiplayer", true);
			var l_pause = (Legacy.GameScene.PauseManagerMulti)created["PauseManagerMulti"];
			var l_pauseButton = SceneObjects.Field<Button>(l_pause, "_pauseButton");
			l_pauseButton.onClick.AddListener(l_pause.OnPauseButtonClick);
			l_pauseButton.gameObject.SetActive(false);
			var l_myPanel = SceneObjects.Field<GameObject>(l_pause, "_pausePanel");
			Button l_continue = MatchScenes.Button(l_myPanel, "continueButton", l_pause.ContinueButtonClick);
			SceneObjects.Field<Text>(l_pause, "_myPauseContinueButtonText").transform.SetParent(l_continue.transform, false);
			MatchScenes.Button(l_myPanel, "saveAndCloseButton", l_pause.OnSaveAndCloseBtnClick);
			var l_effects = SceneObjects.Field<Button>(l_pause, "_effectsButton");
			l_effects.image = l_effects.gameObject.AddComponent<Image>();
			l_effects.transform.SetParent(l_myPanel.transform, false);
			l_effects.onClick.AddListener(l_pause.OnEffectsButtonClick);
			var l_otherPanel = SceneObjects.Field<GameObject>(l_pause, "_otherPlayerPausePanel");
			var l_otherContinue = SceneObjects.Field<Button>(l_pause, "_otherPlayerPauseContinueButton");
			l_otherContinue.transform.SetParent(l_otherPanel.transform, false);
			l_otherContinue.onClick.AddListener(l_pause.ContinueButtonClick);
			SceneObjects.Field<Text>(l_pause, "_otherPlayerPauseContinueButtonText").transform.SetParent(l_otherContinue.transform, false);
			l_myPanel.SetActive(false);
			l_otherPanel.SetActive(false);
			SceneObjects.Field<GameObject>(l_pause, "_pauseRequestedIndicator").SetActive(false);
			SceneObjects.Field<Canvas>(created["MultiServeTimeoutDisplay"], "_timeCanvas").gameObject.SetActive(false);
			foreach (string l_rotator in new[] { "DefaultRotator", "GameDetailsRotator" })
			{
				created[l_rotator].gameObject.AddComponent<RectTransform>();
				created[l_rotator].transform.SetParent(created["InGameScoresView"].transform, false);
			}
		}
	}
}

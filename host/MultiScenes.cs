// The start's stand-in for what the editor wired by hand in the multiplayer quick match's scenes (team choice,
// waiting room, the networked match): the team carousel and its slot prefab, and the match scene's parts that the
// generic fill of SceneObjects can't give.
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

namespace Host
{
	internal static class MultiScenes
	{
		internal static void Arrange(SceneName scene, Dictionary<string, Component> created)
		{
			try
			{
				switch (scene)
				{
					case SceneName.SelectTeamMulti:
						ArrangeSelectTeamMulti(created);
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
	}
}

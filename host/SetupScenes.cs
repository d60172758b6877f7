// The start's stand-in for what the editor built by hand in the pre-match and tournament scenes (ball, effect and
// stadium choice, the stadium and effect previews, the starting line-up, the tournament bracket): grids with one entry
// per product of the shop's catalogue, the line-up's slots (one per starting position), the bracket's match slots
// (one per match of each knockout round of the competition), and the buttons whose clicks were set in the editor.
using System;
using System.Linq;
using TeamsAndContenders.Single;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	internal static class SetupScenes
	{
		private static UnityEngine.SceneManagement.Scene s_Scene;

		internal static void Arrange(UnityEngine.SceneManagement.Scene loading, SceneName scene)
		{
			s_Scene = loading;
			switch (scene)
			{
				case SceneName.BeforeMatchSummary:
					NameOptionButtons();
					break;
				case SceneName.BallSelect:
					ArrangeBalls();
					break;
				case SceneName.EffectSelect:
					ArrangeEffects();
					break;
				case SceneName.EffectPreview:
					ArrangeEffectPreview();
					break;
				case SceneName.SelectStadium:
					ArrangeStadiums();
					break;
				case SceneName.StadiumPreview:
					var l_preview = Root<UI.SelectStadium.StadiumPreviewSceneManager>();
					TopBarFirst();
					EditorClick.Wire(NewChild(l_preview.gameObject, "unlockButton"), l_preview, "OnStadiumButtonClick");
					break;
				case SceneName.StartingLineUp:
					TopBarFirst();
					ArrangeLineUp();
					break;
				case SceneName.TournamentBracket:
					ArrangeBracket();
					break;
			}
		}

		/// <summary>
		/// The top bar stands above the screen: it wakes first, so it takes the title the screen sends as it wakes,
		/// and the screen's own back-key handlers (a popup's) come after it and so are asked first.
		/// </summary>
		private static void TopBarFirst()
		{
			Transform l_bar = Root<UI.Controls.TopBarView>().transform;
			foreach (GameObject l_root in s_Scene.GetRootGameObjects().Where(o => o.transform != l_bar))
			{
				l_root.transform.SetParent(l_bar, false);
				l_root.transform.SetParent(null, false);
			}
		}

		/// <summary>
		/// The pre-match screen's effect and stadium buttons carry the option's name.
		/// </summary>
		private static void NameOptionButtons()
		{
			SceneObjects.Field<Button>(Root<UI.BeforeMatchSummary.EffectOptionManager>(), "_thisButton").name = "effectButton";
			SceneObjects.Field<Button>(Root<UI.BeforeMatchSummary.StadiumOptionManager>(), "_button").name = "stadiumButton";
		}

		/// <summary>
		/// One ball entry per ball of the catalogue, in its order; each entry's button is named ball1, ball2...
		/// </summary>
		private static void ArrangeBalls()
		{
			var l_manager = Root<UI.SelectStadium.ChangeBallSceneManager>();
			int l_count = Core.DI.God.PrayFor<Saveable.VirtualStoreAssets>().GetBalls().Count;
			var l_items = Grid<UI.SelectStadium.BallGridItem>(l_manager, "_ballGridItems", "ball", l_count);
			for (int l_index = 0; l_index < l_count; l_index++)
			{
				SceneObjects.Field<Button>(l_items[l_index], "_thisBallButton").name = "ball" + (l_index + 1);
			}
		}

		/// <summary>
		/// One effect entry per effect of the catalogue; each entry's button (effect1, effect2...) is wired to
		/// OnEffectBtnClick, as in the editor.
		/// </summary>
		private static void ArrangeEffects()
		{
			var l_manager = Root<UI.Effects.ChangeEffectSceneManager>();
			// Its top bar is the scene's own.
			UnityEngine.Object.DestroyImmediate(SceneObjects.Field<Component>(l_manager, "_topBarView").gameObject);
			SceneObjects.SetField(l_manager, "_topBarView", Root<UI.Controls.TopBarView>());
			int l_count = Core.DI.God.PrayFor<Saveable.VirtualStoreAssets>().GetEffects().Count;
			var l_items = Grid<UI.Controls.EffectGridItem>(l_manager, "_effectGridItems", "effect", l_count);
			for (int l_index = 0; l_index < l_count; l_index++)
			{
				var l_button = SceneObjects.Field<Button>(l_items[l_index], "_scrollButton");
				l_button.name = "effect" + (l_index + 1);
				EditorClick.Wire(l_button.gameObject, l_items[l_index], "OnEffectBtnClick");
			}
		}

		/// <summary>
		/// The preview's unlock button, wired to OnEffectButtonClick.
		/// </summary>
		private static void ArrangeEffectPreview()
		{
			var l_preview = Root<UI.Effects.EffectPreviewSceneManager>();
			EditorClick.Wire(NewChild(l_preview.gameObject, "unlockButton"), l_preview, "OnEffectButtonClick");
		}

		/// <summary>
		/// One stadium entry per stadium of the catalogue; each entry is its own button (stadium1, stadium2...)
		/// wired to OnStadiumButtonClick.
		/// </summary>
		private static void ArrangeStadiums()
		{
			var l_manager = Root<UI.SelectStadium.SelectStadiumSceneManager>();
			int l_count = Core.DI.God.PrayFor<Saveable.VirtualStoreAssets>().GetStadiums().Count;
			var l_items = Grid<UI.SelectStadium.StadiumGridItem>(l_manager, "_stadiumGridItems", "stadium", l_count, typeof(UI.Controls.ScrollButton));
			foreach (var l_item in l_items)
			{
				EditorClick.Wire(l_item.gameObject, l_item, "OnStadiumButtonClick");
			}
		}

		/// <summary>
		/// The line-up: a slot per court position (FL..BD), per reserve (R1..R5) and per player out of the line-up
		/// (NONE1, NONE2), each a button named after its position; one swap popup, shared by the scene and the
		/// exchange manager, whose player buttons come from a prefab.
		/// </summary>
		private static void ArrangeLineUp()
		{
			var l_exchange = Root<UI.StartingLineUp.LineUpExchangeManager>();
			var l_scene = Root<UI.StartingLineUp.LineUpSceneManager>();
			var l_popup = SceneObjects.Field<UI.StartingLineUp.LineUpExchangePopupManager>(l_scene, "_lineUpExchangePopupManager");
			UnityEngine.Object.DestroyImmediate(SceneObjects.Field<Component>(l_exchange, "_choosePopupManager").gameObject);
			UnityEngine.Object.DestroyImmediate(SceneObjects.Field<Component>(l_popup, "_manager").gameObject);
			SceneObjects.SetField(l_exchange, "_choosePopupManager", l_popup);
			SceneObjects.SetField(l_popup, "_manager", l_exchange);

			var l_positions = Enum.GetValues(typeof(ContenderStartingPosition)).Cast<ContenderStartingPosition>().ToArray();
			Slots<UI.StartingLineUp.LineUpStadiumPlayerObj>(l_exchange, "_stadiumPlayers", l_positions.Where(p => p <= ContenderStartingPosition.BD).ToArray());
			Slots<UI.StartingLineUp.LineUpPlayerObj>(l_exchange, "_reservePlayers", l_positions.Where(p => p >= ContenderStartingPosition.R1 && p <= ContenderStartingPosition.R5).ToArray());
			Slots<UI.StartingLineUp.LineUpOutOfLinePlayerObj>(l_exchange, "_outOfLinePlayers", l_positions.Where(p => p >= ContenderStartingPosition.NONE1).ToArray());

			var l_content = SceneObjects.Field<GameObject>(l_popup, "_popupContent");
			SceneObjects.Field<GameObject>(l_popup, "_buttonContent").transform.SetParent(l_content.transform, false);
			SceneObjects.Field<Text>(l_popup, "_title").transform.SetParent(l_content.transform, false);
			EditorClick.Wire(NewChild(l_content, "closeButton"), l_popup, "OnCloseBtnClick");
			l_content.SetActive(false);
			// The player button prefab (an object in no scene, which wakes only in its copies).
			UnityEngine.Object.DestroyImmediate(SceneObjects.Field<GameObject>(l_popup, "_buttonPrefab"));
			GameObject l_prefab = AssetBundle.LoadFromFile("prefabs").LoadAsset<GameObject>("player");
			l_prefab.AddComponent<RectTransform>();
			SceneObjects.SetField(l_popup, "_buttonPrefab", l_prefab);
			var l_player = l_prefab.AddComponent<UI.StartingLineUp.LineUpPlayerObj>();
			SceneObjects.Fill(l_player, 0);
			EditorClick.Wire(l_prefab, l_player, "OnPlayerBtnClick");
		}

		private static void Slots<T>(Component exchange, string field, ContenderStartingPosition[] positions) where T : UI.StartingLineUp.LineUpPlayerObj
		{
			T[] l_slots = Grid<T>(exchange, field, "slot", positions.Length);
			for (int l_index = 0; l_index < positions.Length; l_index++)
			{
				l_slots[l_index].name = positions[l_index].ToString();
				SceneObjects.SetField(l_slots[l_index], "Position", positions[l_index]);
				EditorClick.Wire(l_slots[l_index].gameObject, l_slots[l_index], "OnPlayerBtnClick");
			}
		}

		/// <summary>
		/// The bracket's rounds, each with one match slot per match of that round in the current competition.
		/// </summary>
		private static void ArrangeBracket()
		{
			var l_bracket = Root<UI.Table.TournamentBracketManager>();
			Saveable.TournamentData l_data = Core.DI.God.PrayFor<Tournament.TournamentManager>().TournamentData;
			var l_rounds = new[]
			{
				("_oneSixteenMatches", Tournament.TournamentPhase.OneSixteenth), ("_oneEightMatches", Tournament.TournamentPhase.OneEight),
				("_quarterFinalMatches", Tournament.TournamentPhase.Quarterfinals), ("_semiFinalMatches", Tournament.TournamentPhase.Semifinals),
				("_finalMatches", Tournament.TournamentPhase.Final),
			};
			// The slots' backgrounds: a won, a lost and a current one, and the plain one each slot starts with.
			Sprite l_win = NewSprite("bracket_win"), l_lost = NewSprite("bracket_lost"), l_current = NewSprite("bracket_current"), l_plain = NewSprite("bracket_plain");
			foreach (var (l_field, l_phase) in l_rounds)
			{
				var l_stage = l_data?.GetStageByPhase(l_phase);
				foreach (var l_match in Grid<UI.Table.TournamentBracketMatch>(l_bracket, l_field, l_phase.ToString(), l_stage == null ? 0 : l_stage.GetAllMatchesInStage().Count))
				{
					SceneObjects.SetField(l_match, "_winBackground", l_win);
					SceneObjects.SetField(l_match, "_lostBackground", l_lost);
					SceneObjects.SetField(l_match, "_currentBackground", l_current);
					SceneObjects.Field<Image>(l_match, "_backgroundFirstTeamImage").sprite = l_plain;
					SceneObjects.Field<Image>(l_match, "_backgroundSecondTeamImage").sprite = l_plain;
				}
			}
		}

		private static Sprite NewSprite(string name)
		{
			return Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), Vector2.zero);
		}

		/// <summary>
		/// Replaces the array the generic fill gave (one blank element) by the editor's entries: each a filled game
		/// behaviour on its own object, under one object named after the field.
		/// </summary>
		private static T[] Grid<T>(Component owner, string field, string entryName, int count, params Type[] alongside) where T : Component
		{
			foreach (Component l_blank in SceneObjects.Field<Component[]>(owner, field) ?? new Component[0])
			{
				UnityEngine.Object.DestroyImmediate(l_blank.gameObject);
			}
			GameObject l_grid = NewChild(owner.gameObject, field.TrimStart('_'), false);
			var l_items = new T[count];
			for (int l_index = 0; l_index < count; l_index++)
			{
				var l_entry = new GameObject(entryName + (l_index + 1), typeof(RectTransform));
				l_entry.transform.SetParent(l_grid.transform, false);
				foreach (Type l_type in alongside)
				{
					l_entry.AddComponent(l_type);
				}
				l_items[l_index] = l_entry.AddComponent<T>();
				SceneObjects.Fill(l_items[l_index], 0);
			}
			SceneObjects.SetField(owner, field, l_items);
			return l_items;
		}

		private static GameObject NewChild(GameObject parent, string name, bool button = true)
		{
			var l_child = new GameObject(name, typeof(RectTransform));
			l_child.transform.SetParent(parent.transform, false);
			if (button)
			{
				l_child.AddComponent<Button>();
			}
			return l_child;
		}

		/// <summary>
		/// The scene object (not yet live) of one of the scene's classes.
		/// </summary>
		private static T Root<T>() where T : Component
		{
			return s_Scene.GetRootGameObjects().Select(o => o.GetComponent<T>()).First(c => c != null);
		}
	}
}

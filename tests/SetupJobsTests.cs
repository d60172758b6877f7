using System;
using System.Linq;
using Core.DI;
using Gender;
using Rules;
using Saveable;
using TeamsAndContenders.Single;
using UI;
using UnityEngine;
using Xunit;

namespace Tests
{
	[Collection("Game")]
	public class SetupJobsTests : IDisposable
	{
		public void Dispose()
		{
			MenuWalk.CloseOpenPopups();
			EngineHost.Reset();
			EngineHost.SceneLoading = null;
		}

		private static GameSaveManager Saves => God.PrayFor<GameSaveManager>();

		private static GameSaveCompetitionInfo Competition => MenuWalk.Value(Saves.CurrentCompetition);

		/// <summary>
		/// A new tournament from an empty slot: men, the European Championship, normal, short sets, the first
		/// team (unlocked with stars), the official draw; the tournament's table opens and the save holds the choices;
		/// its back leads to the main menu.
		/// </summary>
		[Fact]
		public void NewTournamentIsSetUpStepByStep()
		{
			MenuWalk.WalkToGender("tournamentButton");
			MenuWalk.ClickRow("European Championship");
			MenuWalk.ChooseLevelAndLength("normalButton", "shortButton");

			MenuWalk.BuyOrChooseTeam();
			Assert.True(MenuWalk.RunUntil(() => Host.SceneObjects.ActiveObjects().Any(o => o.name == "predefinedButton")));
			MenuWalk.Click("predefinedButton");

			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.Table.ToString()));
			Assert.Contains("GROUP A", MenuWalk.Texts());
			Assert.Equal(CompetitionType.CEV, Competition.CompetitionType);
			Assert.Equal(DifficultyLevel.NORMAL, Competition.DifficultyLevel);
			Assert.Equal(12, Competition.SetLength);
			Assert.NotEqual(0, Competition.PlayerTeamId);
			Assert.True(Saves.CurrentGameSaveInfo.DontRequireInit);

			// The table's back goes to the main menu.
			MenuWalk.Key(KeyCode.Escape);
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.MainMenu.ToString()));
		}

		/// <summary>
		/// Resuming a slot whose tournament has its difficulty but no match length goes straight to the match
		/// length screen; a click's exception on the team screen is logged.
		/// </summary>
		[Fact]
		public void ResumeJumpsToTheFirstMissingStep()
		{
			MenuWalk.StartToMainMenu();
			GameSaveInfo l_save = Saves.AddNewGame(CompetitionType.CEV, GenderType.MEN, 2);
			l_save.DontRequireInit = true;
			Competition.DifficultySelected = true;
			Competition.DifficultyLevel = DifficultyLevel.HARD;
			Saves.CurrentCompetition.Save();
			Saves.SaveGameList();

			MenuWalk.Click("tournamentButton");
			MenuWalk.Click("negativeButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Texts().Contains("SLOT 3")));
			MenuWalk.ClickRow("SLOT 3", "thisSlotButton");

			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.MatchLength.ToString()));

			// On the team screen, back (the first closes the help panel) under the draw's popup cancels the team: the
			// random draw's exception is logged and the screen stays.
			God.PrayFor<StoreAssets>().Pr_Stars = 1000;
			MenuWalk.Click("shortButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.SelectTeam.ToString() && MenuWalk.Texts().Count > 3));
			MenuWalk.BuyOrChooseTeam();
			Assert.True(MenuWalk.RunUntil(() => Host.SceneObjects.ActiveObjects().Any(o => o.name == "randomButton")));
			MenuWalk.Key(KeyCode.Escape);
			MenuWalk.Key(KeyCode.Escape);
			MenuWalk.Click("randomButton");
			Assert.Contains(EngineHost.Errors, e => e.Contains("Player's team doesn't involved in this tournament!"));
			Assert.Equal(SceneName.SelectTeam.ToString(), MenuWalk.Scene);
		}

		/// <summary>
		/// A quick match: men, hard, medium sets, the player's team, then (after the hint) the opponent; both are
		/// bought with stars, and the pre-match screen opens with the two teams.
		/// </summary>
		[Fact]
		public void QuickMatchIsSetUpWithTwoTeamChoices()
		{
			MenuWalk.WalkToQuickMatch("hardButton", "mediumButton");

			Assert.Equal(SceneName.BeforeMatchSummary.ToString(), MenuWalk.Scene);
			Assert.Equal(DifficultyLevel.HARD, Competition.DifficultyLevel);
			Assert.Equal(18, Competition.SetLength);
			Assert.NotNull(Competition.OpponentTeamId);
			Assert.NotEqual(Competition.PlayerTeamId, Competition.OpponentTeamId.Value);
			var l_game = MenuWalk.Value(Saves.CurrentGame);
			Assert.Equal(Competition.PlayerTeamId, l_game.PlayerTeamInfo.Team.Id);
			Assert.Equal(Competition.OpponentTeamId.Value, l_game.OpponentTeamInfo.Team.Id);
		}

		/// <summary>
		/// The screen's entries of a grid: buttons named the prefix and a number.
		/// </summary>
		private static int Entries(string prefix)
		{
			return Host.SceneObjects.ActiveObjects().Count(o => o.GetComponent<UnityEngine.UI.Selectable>() != null && System.Text.RegularExpressions.Regex.IsMatch(o.name, "^" + prefix + "[0-9]+$"));
		}

		private static int SkillSum(TeamStrength strength)
		{
			return strength.Defense + strength.Attack + strength.Block + strength.Serve;
		}

		/// <summary>
		/// From the pre-match screen the player buys a training (20 stars), stops the running stars, and one
		/// skill of his team goes up by one; the match save keeps it.
		/// </summary>
		[Fact]
		public void TrainingBoughtBeforeTheMatchRaisesOneSkill()
		{
			MenuWalk.WalkToQuickMatch("hardButton", "mediumButton");
			var l_team = MenuWalk.Value(Saves.CurrentGame).PlayerTeamInfo;
			int l_before = SkillSum(l_team.TeamStrength);
			int l_stars = God.PrayFor<StoreAssets>().Pr_Stars;

			MenuWalk.Click("trainingButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.Training.ToString()));
			MenuWalk.Run(700);
			MenuWalk.Click("trainingButton");
			Assert.Equal(l_stars - 20, God.PrayFor<StoreAssets>().Pr_Stars);
			MenuWalk.Run(700);
			MenuWalk.Click("stopTrainingFocusButton");

			Assert.True(MenuWalk.RunUntil(() => SkillSum(l_team.TeamStrength) == l_before + 1 || MenuWalk.Texts().Contains("SKILL_MAX_MSG")));
			Assert.Equal(l_before + 1, SkillSum(l_team.TeamStrength));
		}

		/// <summary>
		/// With every skill at 6 no training is sold (the completed message shows instead), and with too few
		/// stars none is sold either; no star is taken in both cases.
		/// </summary>
		[Fact]
		public void TrainingIsNotSoldAtTheCapNorWithoutStars()
		{
			MenuWalk.WalkToQuickMatch("hardButton", "mediumButton");
			var l_strength = MenuWalk.Value(Saves.CurrentGame).PlayerTeamInfo.TeamStrength;
			var l_stars = God.PrayFor<StoreAssets>();
			MenuWalk.Click("trainingButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.Training.ToString()));
			MenuWalk.Run(700);

			l_stars.Pr_Stars = 10;
			MenuWalk.Click("trainingButton");
			Assert.Equal(10, l_stars.Pr_Stars);
			Assert.DoesNotContain(Host.SceneObjects.ActiveObjects(), o => o.name == "stopTrainingFocusButton");

			l_strength.Defense = l_strength.Attack = l_strength.Block = l_strength.Serve = 6;
			l_stars.Pr_Stars = 100;
			MenuWalk.Run(700);
			MenuWalk.Click("trainingButton");
			Assert.True(l_stars.Pr_Stars >= 100);
			Assert.Equal(6, l_strength.Defense);
			Assert.DoesNotContain(Host.SceneObjects.ActiveObjects(), o => o.name == "stopTrainingFocusButton");
		}

		/// <summary>
		/// The ball, effect and stadium screens list one entry per product of the catalogue; a locked ball is
		/// refused with too few stars and bought with enough, a locked effect and a locked stadium are bought from
		/// their previews, and the pre-match screen shows the choices, which the saves keep.
		/// </summary>
		[Fact]
		public void BallEffectAndStadiumAreBoughtAndShownBeforeTheMatch()
		{
			MenuWalk.WalkToQuickMatch("hardButton", "mediumButton");
			var l_store = God.PrayFor<VirtualStoreAssets>();
			var l_stars = God.PrayFor<StoreAssets>();
			MenuWalk.Click("effectButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.EffectSelect.ToString()));
			Assert.Equal(l_store.GetEffects().Count, Entries("effect"));
			var l_effect = l_store.GetEffects().First(p => p.Pr_IsLock && p.Pr_Price > 0);
			MenuWalk.Click("effect" + (l_store.GetEffects().IndexOf(l_effect) + 1));
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.EffectPreview.ToString()));
			l_stars.Pr_Stars = l_effect.Pr_Price;
			MenuWalk.Click("unlockButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.EffectSelect.ToString()));
			Assert.True(l_stars.Pr_Stars < l_effect.Pr_Price && !l_store.GetEffect(l_effect.Pr_Id).Pr_IsLock);
			Assert.Equal(l_effect.Pr_Id, MenuWalk.Value(Saves.CurrentCompetition).LastEffectId);
			MenuWalk.Key(KeyCode.Escape);
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.BeforeMatchSummary.ToString()));

			MenuWalk.Click("ballButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.BallSelect.ToString()));
			Assert.Equal(l_store.GetBalls().Count, Entries("ball"));
			var l_ball = l_store.GetBalls().First(p => p.Pr_IsLock && p.Pr_Price > 0);
			string l_ballEntry = "ball" + (l_store.GetBalls().IndexOf(l_ball) + 1);
			int l_ballBefore = MenuWalk.Value(Saves.CurrentGame).BallId;
			l_stars.Pr_Stars = l_ball.Pr_Price - 1;
			MenuWalk.Click(l_ballEntry);
			Assert.Equal(l_ball.Pr_Price - 1, l_stars.Pr_Stars);
			// The "not enough stars" popup offers the academy; the player cancels it.
			Assert.True(MenuWalk.RunUntil(() => Host.SceneObjects.ActiveObjects().Any(o => o.name == "academyButton")));
			MenuWalk.Click("backgroundCancelButton");
			Assert.Equal(l_ballBefore, MenuWalk.Value(Saves.CurrentGame).BallId);
			l_stars.Pr_Stars = l_ball.Pr_Price;
			MenuWalk.Click(l_ballEntry);
			Assert.True(l_stars.Pr_Stars < l_ball.Pr_Price && !l_store.GetBall(l_ball.Pr_Id).Pr_IsLock);
			MenuWalk.Click(l_ballEntry);
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.BeforeMatchSummary.ToString()));

			MenuWalk.Click("stadiumButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.SelectStadium.ToString()));
			Assert.Equal(l_store.GetStadiums().Count, Entries("stadium"));
			var l_locked = l_store.GetStadiums().First(p => p.Pr_IsLock && p.Pr_Price > 0);
			int l_entry = l_store.GetStadiums().IndexOf(l_locked) + 1;
			MenuWalk.Click("stadium" + l_entry);
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.StadiumPreview.ToString()));
			l_stars.Pr_Stars = l_locked.Pr_Price;
			MenuWalk.Click("unlockButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.SelectStadium.ToString()));
			// The price is paid (an achievement for the new stadium may pay some stars back).
			Assert.True(l_stars.Pr_Stars < l_locked.Pr_Price && !l_store.GetStadium(l_locked.Pr_Id).Pr_IsLock);
			MenuWalk.Click("stadium" + l_entry);
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.BeforeMatchSummary.ToString() && MenuWalk.Texts().Count > 4));

			Assert.Equal(l_ball.Pr_Id, MenuWalk.Value(Saves.CurrentGame).BallId);
			Assert.Equal(l_locked.Pr_Id, MenuWalk.Value(Saves.CurrentGame).StadiumId);
			var l_translator = God.PrayFor<GameTranslator>();
			Assert.Contains(l_translator.Translate(l_ball.Pr_NameTag), MenuWalk.Texts());
			Assert.Contains(l_translator.Translate(l_locked.Pr_NameTag), MenuWalk.Texts());
		}

		/// <summary>
		/// The line-up shows the court, reserve and out-of-line slots; a court player is swapped with a bench
		/// player of his position through the popup (the back key first closes the popup without a swap), and the match
		/// save keeps the new positions.
		/// </summary>
		[Fact]
		public void StartingLineUpSwapsTwoPlayers()
		{
			MenuWalk.WalkToQuickMatch("hardButton", "mediumButton");
			MenuWalk.Click("compositionButton");
			Assert.True(MenuWalk.RunUntil(() => MenuWalk.Scene == SceneName.StartingLineUp.ToString()));
			// The first visit shows the screen's help, which the player hides.
			if (MenuWalk.RunUntil(() => Host.SceneObjects.ActiveObjects().Any(o => o.name == "hideButton"), 500))
			{
				MenuWalk.Click("hideButton");
			}
			var l_team = MenuWalk.Value(Saves.CurrentGame).PlayerTeamInfo;
			var l_fl = l_team.FindPlayerWithStartingPositionInList(ContenderStartingPosition.FL);
			Assert.Contains(l_fl.Info.Name.ToUpper(), MenuWalk.Texts());
			Assert.Equal(14, Host.SceneObjects.ActiveObjects().Count(o => Enum.TryParse(o.name, out ContenderStartingPosition _)));

			// The back key closes the swap popup and nothing else.
			MenuWalk.Click("FL");
			Assert.True(MenuWalk.RunUntil(() => Host.SceneObjects.ActiveObjects().Any(o => o.name == "player(Clone)")));
			MenuWalk.Key(KeyCode.Escape);
			Assert.Equal(SceneName.StartingLineUp.ToString(), MenuWalk.Scene);
			Assert.DoesNotContain(Host.SceneObjects.ActiveObjects(), o => o.name == "player(Clone)");
			Assert.Equal(ContenderStartingPosition.FL, l_fl.StartingPosition);

			MenuWalk.Click("FL");
			Assert.True(MenuWalk.RunUntil(() => Host.SceneObjects.ActiveObjects().Any(o => o.name == "player(Clone)")));
			MenuWalk.Click("player(Clone)");

			Assert.NotEqual(ContenderStartingPosition.FL, l_fl.StartingPosition);
			Assert.NotEqual(l_fl.Id, l_team.FindPlayerWithStartingPositionInList(ContenderStartingPosition.FL).Id);
			Saves.CurrentGame.Load();
			Assert.Equal(l_fl.StartingPosition, MenuWalk.Value(Saves.CurrentGame).PlayerTeamInfo.Contenders.Concat(MenuWalk.Value(Saves.CurrentGame).PlayerTeamInfo.NoneStartingPositionContenders).First(c => c.Id == l_fl.Id).StartingPosition);
		}
	}
}

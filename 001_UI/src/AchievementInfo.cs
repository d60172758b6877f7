/*
 * Carries one achievement-related event and the facts that go with it. It can only be built
 * through the static factories, because the constructor is private. Each factory fixes the event
 * kind and fills just the fields that event needs. All other fields keep their defaults: zero,
 * false or, for the competition type, null. Setters are internal, so code outside the assembly can
 * only read an instance once it is created.
 */
using UnityEngine;

public class AchievementInfo {

	/// <summary>
	/// Set once by the constructor; it decides which of the other properties are meaningful.
	/// </summary>
	public En_AchievementEvent Pr_Event { get; internal set;}
    public En_DifficultyLevel Pr_Difficulty { get; internal set; }
    /// <summary>
    /// Nullable because five events are created without a competition type.
    /// </summary>
    public En_TeamCompetitionType? Pr_CompetitionType { get; internal set; }

	/// <summary>
	/// Filled only by CreatePlayedMatch.
	/// </summary>
	public int Pr_MatchLength { get; internal set; }

	public int Pr_DownTeamScore { get; internal set; }
	public int Pr_UpTeamScore { get; internal set;}

	public int Pr_WinTeamScore { get; internal set; }
	public int Pr_LostTeamScore { get; internal set; }

	public int Pr_GroupPlace { get; internal set; }

	public int Pr_ServeAceCount { get; internal set; }

	/// <summary>
	/// Set by both championship factories.
	/// </summary>
	public int Pr_TournamentPlace { get; internal set; }

	/// <summary>
	/// Shared by the ball and team unlock and check events.
	/// </summary>
	public int Pr_UnlockedObjectsCount { get; internal set; }

	public bool Pr_ChallengeWon { get; internal set;}

	public bool Pr_AfterMatch { get; internal set; }

	public bool Pr_AfterTrick { get; internal set; }

	public bool Pr_TrainingAllMaxed { get; internal set; }

	/// <summary>
	/// Only sets the event; every other property keeps its type default until a factory fills it.
	/// </summary>
	private AchievementInfo(En_AchievementEvent vrpEvent) {
		Pr_Event = vrpEvent;
	}

	/// <summary>
	/// Stores the two scores as down and up team scores, unlike the place-score event, which stores
	/// winner and loser scores.
	/// </summary>
	public static AchievementInfo CreatePlayedMatch(En_TeamCompetitionType vrpCompetitionType, En_DifficultyLevel vrpDifficulty, int vrpDownTeamScore, int vrpUpTeamScore, int vrpMatchLength) {
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.PLAYED_MATCH);
		inf.Pr_MatchLength = vrpMatchLength;
		inf.Pr_Difficulty = vrpDifficulty;
		inf.Pr_DownTeamScore = vrpDownTeamScore;
		inf.Pr_UpTeamScore = vrpUpTeamScore;
		inf.Pr_CompetitionType = vrpCompetitionType;
		return inf;
	}

	/// <summary>
	/// Beyond difficulty and competition type, only the group place is recorded.
	/// </summary>
	public static AchievementInfo CreatePromotionFromGroup(En_TeamCompetitionType vrpCompetitionType, En_DifficultyLevel vrpDifficulty, int vrpGroupPlace) {
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.PROMOTION_FROM_GROUP);
		inf.Pr_GroupPlace = vrpGroupPlace;
		inf.Pr_Difficulty = vrpDifficulty;
		inf.Pr_CompetitionType = vrpCompetitionType;
		return inf;
	}

	/// <summary>
	/// The three promotion factories differ only in the event they set; they carry no score or
	/// place.
	/// </summary>
	public static AchievementInfo CreatePromotionToQuaterfinal(En_TeamCompetitionType vrpCompetitionType, En_DifficultyLevel vrpDifficulty) {
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.PROMOTION_TO_QUATERFINAL);
		inf.Pr_Difficulty = vrpDifficulty;
		inf.Pr_CompetitionType = vrpCompetitionType;
		return inf;
	}

	public static AchievementInfo CreatePromotionToSemifinal(En_TeamCompetitionType vrpCompetitionType, En_DifficultyLevel vrpDifficulty) {
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.PROMOTION_TO_SEMIFINAL);
		inf.Pr_Difficulty = vrpDifficulty;
		inf.Pr_CompetitionType = vrpCompetitionType;
		return inf;
	}

	public static AchievementInfo CreatePromotionToFinal(En_TeamCompetitionType vrpCompetitionType, En_DifficultyLevel vrpDifficulty) {
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.PROMOTION_TO_FINAL);
		inf.Pr_Difficulty = vrpDifficulty;
		inf.Pr_CompetitionType = vrpCompetitionType;
		return inf;
	}

	/// <summary>
	/// Records only the finishing place; CreateChampionshipPlaceScore below adds the winner and
	/// loser scores under a separate event.
	/// </summary>
	public static AchievementInfo CreateChampionshipPlace(En_TeamCompetitionType vrpCompetitionType, En_DifficultyLevel vrpDifficulty, int vrpPlace) {
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.CHAMPIONSHIP_PLACE);
		inf.Pr_Difficulty = vrpDifficulty;
		inf.Pr_TournamentPlace = vrpPlace;
		inf.Pr_CompetitionType = vrpCompetitionType;
		return inf;
	}

	/// <summary>
	/// Records the place together with both scores, e.g. place 1 with 3 and 1 for a 3-1 final.
	/// </summary>
	public static AchievementInfo CreateChampionshipPlaceScore(En_TeamCompetitionType vrpCompetitionType, En_DifficultyLevel vrpDifficulty, int vrpPlace, int vrpWinTeamScore, int vrpLostTeamScore) {
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.CHAMPIONSHIP_PLACE_SCORE);
		inf.Pr_Difficulty = vrpDifficulty;
		inf.Pr_TournamentPlace = vrpPlace;
		inf.Pr_CompetitionType = vrpCompetitionType;
		inf.Pr_WinTeamScore = vrpWinTeamScore;
		inf.Pr_LostTeamScore = vrpLostTeamScore;
		return inf;
	}

	/// <summary>
	/// The count goes into Pr_ServeAceCount; no score fields are filled.
	/// </summary>
	public static AchievementInfo CreateServeAce(En_TeamCompetitionType vrpCompetitionType, En_DifficultyLevel vrpDifficulty, int vrpCount) {
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.SERVE_ACE);
		inf.Pr_Difficulty = vrpDifficulty;
		inf.Pr_ServeAceCount = vrpCount;
		inf.Pr_CompetitionType = vrpCompetitionType;
		return inf;
	}

	/// <summary>
	/// The parameter order differs from the other factories: the trick flag comes before
	/// difficulty.
	/// </summary>
	public static AchievementInfo CreateBlock(En_TeamCompetitionType vrpCompetitionType, bool vrpAfterTrick, En_DifficultyLevel vrpDifficulty)
	{
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.BLOCK);
		inf.Pr_Difficulty = vrpDifficulty;
		inf.Pr_CompetitionType = vrpCompetitionType;
		inf.Pr_AfterTrick = vrpAfterTrick;
		return inf;
	}

	/// <summary>
	/// No difficulty is passed, so Pr_Difficulty stays at the enum's default value for this event.
	/// </summary>
	public static AchievementInfo CreateTraining(En_TeamCompetitionType vrpCompetitionType, bool vrpAllMaxed) {
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.TRAINING);
		inf.Pr_TrainingAllMaxed = vrpAllMaxed;
		inf.Pr_CompetitionType = vrpCompetitionType;
		return inf;
	}

	/// <summary>
	/// NEW_BALL and CHECK_BALLS, like UNLOCKED_TEAM and CHECK_TEAM further down, share
	/// Pr_UnlockedObjectsCount for their count.
	/// </summary>
	public static AchievementInfo CreateNewBall(En_TeamCompetitionType vrpCompetitionType, int vrpUnlockedCount) {
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.NEW_BALL);
		inf.Pr_UnlockedObjectsCount = vrpUnlockedCount;
		inf.Pr_CompetitionType = vrpCompetitionType;
		return inf;
	}

	public static AchievementInfo CreateCheckBalls(En_TeamCompetitionType vrpCompetitionType, int vrpUnlockedCount) {
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.CHECK_BALLS);
		inf.Pr_UnlockedObjectsCount = vrpUnlockedCount;
		inf.Pr_CompetitionType = vrpCompetitionType;
		return inf;
	}

	/// <summary>
	/// Sets nothing beyond the event and competition type; difficulty stays at its default.
	/// </summary>
	public static AchievementInfo CreateNewStadium(En_TeamCompetitionType vrpCompetitionType) {
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.NEW_STADIUM);
		inf.Pr_CompetitionType = vrpCompetitionType;
		return inf;
	}

	/// <summary>
	/// Stores whether the challenge was won, so one event covers both wins and losses.
	/// </summary>
	public static AchievementInfo CreateChallenge(En_TeamCompetitionType vrpCompetitionType, En_DifficultyLevel vrpDifficulty, bool vrpWon) {
		AchievementInfo inf = new AchievementInfo (En_AchievementEvent.CHALLENGE);
		inf.Pr_Difficulty = vrpDifficulty;
		inf.Pr_ChallengeWon = vrpWon;
		inf.Pr_CompetitionType = vrpCompetitionType;
		return inf;
	}

    /// <summary>
    /// Carries only the after-match flag passed by the caller.
    /// </summary>
    public static AchievementInfo CreateShownStats(En_TeamCompetitionType vrpCompetitionType, bool vrpAfterMatch) {  
        AchievementInfo inf = new AchievementInfo(En_AchievementEvent.SHOWN_STATS);
        inf.Pr_AfterMatch = vrpAfterMatch;
        inf.Pr_CompetitionType = vrpCompetitionType;
        return inf;
    }

	/// <summary>
	/// This factory and the next four set only the event and leave Pr_CompetitionType null, so
	/// consumers reading it must handle null.
	/// </summary>
	public static AchievementInfo CreateBoughtInAp() {
        AchievementInfo inf = new AchievementInfo(En_AchievementEvent.BOUGHT_INAP);
		return inf;
	}

	public static AchievementInfo CreateHowToPlay() {
        AchievementInfo inf = new AchievementInfo(En_AchievementEvent.HOW_TO_PLAY);
		return inf;
	}

	public static AchievementInfo CreateMoreGames() {
        AchievementInfo inf = new AchievementInfo(En_AchievementEvent.MORE_GAMES);
		return inf;
	}

    public static AchievementInfo CreateFacebook() {
        AchievementInfo inf = new AchievementInfo(En_AchievementEvent.FACEBOOK);
        return inf;
    }

    public static AchievementInfo CreateShare() {
        AchievementInfo inf = new AchievementInfo(En_AchievementEvent.SHARE);
        return inf;
    }

    public static AchievementInfo CreateUnlockedTeam(En_TeamCompetitionType vrpCompetitionType, int vrpUnlockedCount)
    {
        AchievementInfo inf = new AchievementInfo(En_AchievementEvent.UNLOCKED_TEAM);
        inf.Pr_UnlockedObjectsCount = vrpUnlockedCount;
        inf.Pr_CompetitionType = vrpCompetitionType;
        return inf;
    }

    public static AchievementInfo CreateCheckTeams(En_TeamCompetitionType vrpCompetitionType, int vrpUnlockedCount)
    {
        AchievementInfo inf = new AchievementInfo(En_AchievementEvent.CHECK_TEAM);
        inf.Pr_UnlockedObjectsCount = vrpUnlockedCount;
        inf.Pr_CompetitionType = vrpCompetitionType;
        return inf;
    }

    /// <summary>
    /// The motivation talk and strike point events carry only difficulty and competition type.
    /// </summary>
    public static AchievementInfo CreateMotivationTalk(En_TeamCompetitionType vrpCompetitionType, En_DifficultyLevel vrpDifficulty)
    {
        AchievementInfo inf = new AchievementInfo(En_AchievementEvent.MOTIVATION_TALK);
        inf.Pr_Difficulty = vrpDifficulty;
        inf.Pr_CompetitionType = vrpCompetitionType;
        return inf;
    }

    public static AchievementInfo CreateStrikePoint(En_TeamCompetitionType vrpCompetitionType, En_DifficultyLevel vrpDifficulty)
    {
        AchievementInfo inf = new AchievementInfo(En_AchievementEvent.STRIKE_POINT);
        inf.Pr_Difficulty = vrpDifficulty;
        inf.Pr_CompetitionType = vrpCompetitionType;

        return inf;
    }
}

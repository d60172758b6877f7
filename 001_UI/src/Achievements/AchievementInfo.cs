/*
 * Describes one achievement-relevant event as an immutable value. Each public static factory picks
 * an AchievementType and fills only the properties that event needs through an object initializer,
 * which works because the setters are private but reachable inside the class. Properties a factory
 * does not set keep their defaults: ints stay 0, bools false, the nullable CompetitionType and
 * GenderType stay null, and DifficultyLevel stays at the enum's default when the single-argument
 * constructor is used. Callers cannot construct or alter an instance any other way, so the factory
 * chosen fixes which fields carry meaning for a given AchievementType.
 */
using Gender;
using Rules;
using TeamsAndContenders.Single;

namespace Achievements
{
    public class AchievementInfo
    {
        /// <summary>
        /// Set once by the constructor and never changed; it tells a reader which of the other
        /// properties were filled.
        /// </summary>
        public AchievementType AchievementType { get; }
        /// <summary>
        /// Get-only and set only by the two-argument constructor; factories that use the
        /// one-argument constructor leave it at default(DifficultyLevel).
        /// </summary>
        public DifficultyLevel DifficultyLevel { get; }
        /// <summary>
        /// Nullable because CreateBoughtInApp, CreateHowToPlay, CreateMoreGames, CreateFacebook and
        /// CreateShare never set it, leaving it null; every other factory sets it.
        /// </summary>
        public CompetitionType? CompetitionType { get; private set; }

        // achievement "match length"
        public int MatchLength { get; private set; }

        // achievements for scores:
        // "won match with one point difference"
        // "won match with three point difference"
        // "won match with five point difference"
        // "won match with ten point difference"
        public int DownTeamScore { get; private set; }
        /// <summary>
        /// Only CreatePlayedMatch fills this pair, and both scores are stored raw with no
        /// difference computed here, so a 25 to 22 match arrives as DownTeamScore 25 and
        /// UpTeamScore 22.
        /// </summary>
        public int UpTeamScore { get; private set; }

        // achievements for scores:
        // "won during the second half"
        // "won during the second half without timeout"
        // "won match 3-0"
        public int WinTeamScore { get; private set; }
        /// <summary>
        /// Only CreateChampionshipPlaceScore fills WinTeamScore and LostTeamScore, alongside
        /// TournamentPlace.
        /// </summary>
        public int LostTeamScore { get; private set; }

        // achievement: "winner in group" 
        public int GroupPlace { get; private set; }

        // achievement: "3 aces"
        public int ServeAceCount { get; private set; }

        /// <summary>
        /// Left null by CreateNewBall, CreateCheckBalls, CreateNewStadium, CreateCheckTeams and the
        /// five parameterless factories.
        /// </summary>
        public GenderType? GenderType { get; private set; }

        // "Achieve numbers of acceptable places in a championship"
        public int TournamentPlace { get; private set; }

        // achievement: "You've unlocked a new .._______"
        public int UnlockedObjectsCount { get; private set; }

        /// <summary>
        /// Each of these flags is filled by exactly one factory (ChallengeWon by CreateChallenge,
        /// AfterMatch by CreateShownStats, AfterTrick by CreateBlock, TrainingAllMaxed by
        /// CreateTraining) and reads false for every other type.
        /// </summary>
        public bool ChallengeWon { get; private set; }
        public bool AfterMatch { get; private set; }
        public bool AfterTrick { get; private set; }
        public bool TrainingAllMaxed { get; private set; }

        /// <summary>
        /// Used by factories whose events carry no difficulty.
        /// </summary>
        private AchievementInfo(AchievementType type)
        {
            AchievementType = type;
        }

        private AchievementInfo(AchievementType type, DifficultyLevel difficultyLevel)
        {
            AchievementType = type;
            DifficultyLevel = difficultyLevel;
        }

        /// <summary>
        /// Packs a finished match's raw data; MatchLength is passed through unchanged, with no unit
        /// conversion in this class.
        /// </summary>
        public static AchievementInfo CreatePlayedMatch(
            CompetitionType competitionType,
            DifficultyLevel difficultyLevel,
            int downTeamScore,
            int upTeamScore,
            int matchLength,
            GenderType genderType)
        {
            return new AchievementInfo(AchievementType.PlayedMatch, difficultyLevel)
            {
                MatchLength = matchLength,
                DownTeamScore = downTeamScore,
                UpTeamScore = upTeamScore,
                CompetitionType = competitionType,
                GenderType = genderType
            };
        }

        /// <summary>
        /// groupPlace is stored as given with no range check, so any int, including 0 or a negative
        /// value, passes through.
        /// </summary>
        public static AchievementInfo CreatePromotionFromGroup(CompetitionType competitionType, DifficultyLevel difficultyLevel, int groupPlace, GenderType genderType)
        {
            return new AchievementInfo(AchievementType.PromotionFromGroup, difficultyLevel)
            {
                GroupPlace = groupPlace,
                CompetitionType = competitionType,
                GenderType = genderType,
            };
        }

        /// <summary>
        /// The three promotion factories differ only in the AchievementType they assign, so the
        /// round reached is encoded solely in that type.
        /// </summary>
        public static AchievementInfo CreatePromotionToQuarterFinal(CompetitionType competitionType, DifficultyLevel difficultyLevel, GenderType genderType)
        {
            return new AchievementInfo(AchievementType.PromotionToQuarterFinal, difficultyLevel)
            {
                CompetitionType = competitionType,
                GenderType = genderType,
            };
        }

        public static AchievementInfo CreatePromotionToSemiFinal(CompetitionType competitionType, DifficultyLevel difficultyLevel, GenderType genderType)
        {
            return new AchievementInfo(AchievementType.PromotionToSemiFinal, difficultyLevel)
            {
                CompetitionType = competitionType,
                GenderType = genderType,
            };
        }

        public static AchievementInfo CreatePromotionToFinal(CompetitionType competitionType, DifficultyLevel difficultyLevel, GenderType genderType)
        {
            return new AchievementInfo(AchievementType.PromotionToFinal, difficultyLevel)
            {
                CompetitionType = competitionType,
                GenderType = genderType,
            };
        }

        /// <summary>
        /// place is copied into TournamentPlace unvalidated; CreateChampionshipPlaceScore below
        /// fills the same property plus the final score.
        /// </summary>
        public static AchievementInfo CreateChampionshipPlace(CompetitionType competitionType, DifficultyLevel difficultyLevel, int place, GenderType genderType)
        {
            return new AchievementInfo(AchievementType.ChampionshipPlace, difficultyLevel)
            {
                TournamentPlace = place,
                CompetitionType = competitionType,
                GenderType = genderType,
            };
        }

        public static AchievementInfo CreateChampionshipPlaceScore(
            CompetitionType competitionType,
            DifficultyLevel difficultyLevel,
            int place,
            int winTeamScore,
            int lostTeamScore,
            GenderType genderType)
        {
            return new AchievementInfo(AchievementType.ChampionshipPlaceScore, difficultyLevel)
            {
                TournamentPlace = place,
                CompetitionType = competitionType,
                WinTeamScore = winTeamScore,
                LostTeamScore = lostTeamScore,
                GenderType = genderType,
            };
        }

        /// <summary>
        /// count goes into ServeAceCount as given.
        /// </summary>
        public static AchievementInfo CreateServeAce(CompetitionType competitionType, DifficultyLevel difficultyLevel, int count, GenderType genderType)
        {
            return new AchievementInfo(AchievementType.ServeAce, difficultyLevel)
            {
                ServeAceCount = count,
                CompetitionType = competitionType,
                GenderType = genderType,
            };
        }

        public static AchievementInfo CreateBlock(CompetitionType competitionType, bool afterTrick, DifficultyLevel difficultyLevel, GenderType genderType)
        {
            return new AchievementInfo(AchievementType.Block, difficultyLevel)
            {
                CompetitionType = competitionType,
                AfterTrick = afterTrick,
                GenderType = genderType,
            };
        }

        /// <summary>
        /// Training, NewBall, CheckBalls, NewStadium, ShownStats, UnlockedTeam and CheckTeams use
        /// the one-argument constructor, so their DifficultyLevel is the enum default rather than a
        /// chosen level.
        /// </summary>
        public static AchievementInfo CreateTraining(CompetitionType competitionType, bool allMaxed, GenderType genderType)
        {
            return new AchievementInfo(AchievementType.Training)
            {
                CompetitionType = competitionType,
                TrainingAllMaxed = allMaxed,
                GenderType = genderType,
            };
        }

        /// <summary>
        /// CreateNewBall and CreateCheckBalls build the same shape and differ only in
        /// AchievementType; neither records a gender.
        /// </summary>
        public static AchievementInfo CreateNewBall(CompetitionType competitionType, int unlockedCount)
        {
            return new AchievementInfo(AchievementType.NewBall)
            {
                CompetitionType = competitionType,
                UnlockedObjectsCount = unlockedCount,
            };
        }

        public static AchievementInfo CreateCheckBalls(CompetitionType competitionType, int unlockedCount)
        {
            return new AchievementInfo(AchievementType.CheckBalls)
            {
                CompetitionType = competitionType,
                UnlockedObjectsCount = unlockedCount,
            };
        }

        public static AchievementInfo CreateNewStadium(CompetitionType competitionType)
        {
            return new AchievementInfo(AchievementType.NewStadium)
            {
                CompetitionType = competitionType,
            };
        }

        /// <summary>
        /// won is stored as ChallengeWon, so a lost challenge still produces an instance, with that
        /// flag false.
        /// </summary>
        public static AchievementInfo CreateChallenge(CompetitionType competitionType, DifficultyLevel difficultyLevel, bool won, GenderType genderType)
        {
            return new AchievementInfo(AchievementType.Challenge, difficultyLevel)
            {
                CompetitionType = competitionType,
                ChallengeWon = won,
                GenderType = genderType,
            };
        }

        public static AchievementInfo CreateShownStats(CompetitionType competitionType, bool afterMatch, GenderType genderType)
        {
            return new AchievementInfo(AchievementType.ShownStats)
            {
                CompetitionType = competitionType,
                AfterMatch = afterMatch,
                GenderType = genderType,
            };
        }

        /// <summary>
        /// The five parameterless factories carry nothing but their AchievementType; every other
        /// property keeps its default.
        /// </summary>
        public static AchievementInfo CreateBoughtInApp()
        {
            return new AchievementInfo(AchievementType.BoughtInApp);
        }

        public static AchievementInfo CreateHowToPlay ()
        {
            return new AchievementInfo(AchievementType.HowToPlay);
        }
        
        public static AchievementInfo CreateMoreGames ()
        {
            return new AchievementInfo(AchievementType.MoreGames);
        }
        
        public static AchievementInfo CreateFacebook ()
        {
            return new AchievementInfo(AchievementType.Facebook);
        }
        
        public static AchievementInfo CreateShare ()
        {
            return new AchievementInfo(AchievementType.Share);
        }
        
        /// <summary>
        /// Unlike CreateCheckTeams, this one also records the gender.
        /// </summary>
        public static AchievementInfo CreateUnlockedTeam (CompetitionType competitionType, int unlockedCount, GenderType genderType)
        {
            return new AchievementInfo(AchievementType.UnlockedTeam)
            {
                CompetitionType = competitionType,
                UnlockedObjectsCount = unlockedCount,
                GenderType = genderType,
            };
        }
        
        /// <summary>
        /// Assigns AchievementType.CheckTeam and leaves GenderType null.
        /// </summary>
        public static AchievementInfo CreateCheckTeams (CompetitionType competitionType, int unlockedCount)
        {
            return new AchievementInfo(AchievementType.CheckTeam)
            {
                CompetitionType = competitionType,
                UnlockedObjectsCount = unlockedCount,
            };
        }

        /// <summary>
        /// MotivationTalk and StrikePoint share the same shape: type, difficulty, competition and
        /// gender, with no counters.
        /// </summary>
        public static AchievementInfo CreateMotivationTalk(CompetitionType competitionType, DifficultyLevel difficultyLevel, GenderType genderType)
        {
            return new AchievementInfo(AchievementType.MotivationTalk, difficultyLevel)
            {
                CompetitionType = competitionType,
                GenderType = genderType,
            };
        }

        public static AchievementInfo CreateStrikePoint(CompetitionType competitionType, DifficultyLevel difficultyLevel, GenderType genderType)
        {
            return new AchievementInfo(AchievementType.StrikePoint, difficultyLevel)
            {
                CompetitionType = competitionType,
                GenderType = genderType,
            };
        }
    }
}

/*
 * Describes a team: names in two languages, flag, strength, uniform colours and contenders. The
 * constructor creates empty strength, colour and contender objects, so those members start
 * non-null. ToString and GetNameByCurrentLanguage return the Polish name only when the current
 * language is PL, and the English name otherwise.
 */
using Localization;
using Saveable;
using System.Collections.Generic;

namespace TeamsAndContenders.Single
{
    public class Team
    {
        public int TeamId { get; set; }
        public string PolishName { get; set; }
        public string EnglishName { get; set; }
        public string FlagName { get; set; }
        public TeamStrength Strength { get; set; }
        public TeamUniformColors Costumes { get; set; }
        public List<TeamContender> Contenders { get; set; }

        /// <summary>
        /// Reads through Strength, so it fails if Strength is later set to null.
        /// </summary>
        public int TeamWeight => Strength.TeamWeight;

        public Team()
        {
            Strength = new TeamStrength();
            Costumes = new TeamUniformColors();
            Contenders = new List<TeamContender>();
        }

        public override string ToString()
        {
            return GetNameByCurrentLanguage();
        }

        public string GetNameByCurrentLanguage()
        {
            return LanguagesManager.CurrentLanguage == LanguagesManager.LanguagesEnum.PL ? PolishName : EnglishName;
        }
    }
}

/*
 * Holds one achievement definition read from XML: its id, unlock state, target value, price,
 * per-language texts and allowed competition types, plus saved progress and reward that exist only
 * at runtime and are skipped by the serializer. Title and description lookups pick the translation
 * whose language id matches the current game language and yield null when none matches.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot("Achievement")]
public class Achievement
{
    [XmlAttribute("id")]
    public long Pr_Id { get; set; }

    [XmlAttribute("unlocked")]
    public bool Pr_Unlocked { get; set; }

    [XmlIgnore]
    public int? Pr_Position { get; set; }

    /// <summary>
    /// Exposes the nullable Pr_Position as a string attribute. An empty or absent value reads as
    /// null, and a null position writes null, so the attribute is left out.
    /// </summary>
    [XmlAttribute("position")]
    public string Pr_PositionXml
    {
        get { return Pr_Position.HasValue ? XmlConvert.ToString(Pr_Position.Value) : null; }
        set { Pr_Position = string.IsNullOrEmpty(value) ? (int?)null : XmlConvert.ToInt32(value); }
    }

    [XmlAttribute("value")]
    public int Pr_Value { get; set; }

    [XmlArray("Translations")]
    [XmlArrayItem("Translate", typeof(AchievementTranslate))]
    public List<AchievementTranslate> Pr_DisplayTexts { get; set; }

    [XmlAttribute("unlock_price")]
    public int Pr_UnlockPrice { get; set; }

    [XmlAttribute("completion_levels")]
    public bool Pr_CompletionOnDifficultyLevels { get; set; }

    [XmlArray("Competitions")]
    [XmlArrayItem("CompetitionInfo", typeof(AchievementCompetition))]
    public List<AchievementCompetition> Pr_CompetitionTypes { get; set; }

    [XmlIgnore]
    public AchievementUserData Pr_SavedAchievement { get; set; }

    [XmlIgnore]
    public int Pr_Reward { get; set; }

    public Achievement()
    {
        Pr_DisplayTexts = new List<AchievementTranslate>();
        // -1 stays in place when the XML carries no id attribute.
        Pr_Id = -1;
        Pr_SavedAchievement = null;
    }

    private AchievementTranslate GetTranslateForCurrentLanguage()
    {
        if (Pr_DisplayTexts == null || Pr_DisplayTexts.Count == 0)
        {
            return null;
        }

        // Find returns the first match, so among duplicate language entries the earliest wins; no
        // match gives null.
        return Pr_DisplayTexts.Find(x => x.Pr_LangId == GameHelper.GetGameLanguage());
    }

    public string GetAchievementTitleForCurrentLangugage()
    {
        AchievementTranslate translate = GetTranslateForCurrentLanguage();

        if (translate == null)
        {
            return null;
        }

        return translate.Pr_Title;
    }

    public string GetAchievementDescriptionForCurrentLanguage()
    {
        AchievementTranslate translate = GetTranslateForCurrentLanguage();

        if (translate == null)
        {
            return null;
        }

        return translate.Pr_Description;
    }
}

/// <summary>
/// This reason describes where experience is got.
/// Used for SavedExperienceData.
/// </summary>
public enum ExperienceReportPlace
{
    /// <summary>
    /// Team, Stadium, Ball and Effect are in a different order than in VirtualProduct, so never
    /// cast between the two enums.
    /// </summary>
    Team,
    Stadium,
    Ball,
    Effect,
    Training,
    MotivationTalk,
    Challenge,
    Achievements,

    /// <summary>
    /// Scenario where player buy last product (team, stadium or ball) required to win a challenge
    /// while in a challenge view and also must wait for before match animation to end.
    /// </summary>
    BeforeMatch,

    /// <summary>
    /// Scenario where player buy last product (team, stadium or ball) required to win a challenge
    /// while in a challenge view and also must wait for after match animation to end.
    /// </summary>
    AfterMatch
}

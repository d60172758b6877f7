/*
 * Defines the judge's XML-serializable record. GameRulesJudgeEntry captures a single call: the
 * ball position, the called and the exact decision, the touch context and the last toucher.
 * GameRulesJudgeInfo keeps the latest entry together with the judge's enabled and net-check flags.
 * GameRulesJudge writes both while refereeing and reads the flags to decide whether its handlers
 * act.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable, XmlRoot("GameRulesJudgeEntry")]
public class GameRulesJudgeEntry
{
    /// <summary>
    /// XmlSerializer needs a public parameterless constructor. Every property not set here keeps
    /// its type's default.
    /// </summary>
    public GameRulesJudgeEntry()
    {
        Pr_AfterAttack = false;
        Pr_AfterServe = false;
    }

    public GameRulesJudgeEntry(Vector3 vrpBallCollidedPosition, En_JudgeDecision vrpJudgeDecision, bool vrpAfterBlock, BallScript vrpBall, bool vrpAfterServe, bool vrpAfterAttack, bool vrpIsAfterTrickyStrike)
    {
        Pr_BallPosition = vrpBallCollidedPosition;
        Pr_DecisionMade = vrpJudgeDecision;
        // DecisionMade and DecisionShouldBe start equal, so IsDecisionError stays false until the
        // judge overwrites DecisionShouldBe after a wrong randomised call.
        Pr_DecisionShouldBe = vrpJudgeDecision;
        Pr_TeamSufferer = null;
        Pr_AfterBlock = vrpAfterBlock;
        Pr_AfterAttack = vrpAfterAttack;
        Pr_AfterServe = vrpAfterServe;
        Pr_AfterTrickyAttack = vrpIsAfterTrickyStrike;
        // Without a ball or a last touch, the toucher id, team id and touch type stay at their
        // defaults.
        if(vrpBall != null && vrpBall.Pr_LastPlayerTouchInfo != null){
            Pr_LastPlayerIdTouch = vrpBall.Pr_LastPlayerTouchInfo.Pr_PlayerTouched.Pr_PlayerInfo.Pr_PlayerId;
            Pr_LastPlayerTouchTeamId = vrpBall.Pr_LastPlayerTouchInfo.Pr_PlayerTouched.Pr_TeamId;
            Pr_LastPlayerTouchType = vrpBall.Pr_LastPlayerTouchInfo.Pr_TouchType;
        }
    }

    [XmlElement("BallPosition")] public Vector3 Pr_BallPosition { get; set; }
    [XmlElement("DecisionMade")] public En_JudgeDecision Pr_DecisionMade { get; set; }
    [XmlElement("LastPlayerTouchType")] public En_PlayerTouchType Pr_LastPlayerTouchType { get; set; }
    [XmlElement("LastPlayerTouchId")] public long Pr_LastPlayerIdTouch { get; set; }
    [XmlElement("LastPlayerTouchTeamId")] public long Pr_LastPlayerTouchTeamId { get; set; }
    [XmlElement("DecisionShouldBe")] public En_JudgeDecision Pr_DecisionShouldBe { get; set; }
    [XmlElement("TeamWithBallMadeError")] public bool Pr_TeamWithBallMadeError { get; set; }
    [XmlElement("AfterBlock")] public bool Pr_AfterBlock { get; set; }
    [XmlElement("AfterServe")] public bool Pr_AfterServe { get; set; }
    [XmlElement("AfterAttack")] public bool Pr_AfterAttack { get; set; }
    [XmlElement("AfterTrickyAttack")] public bool Pr_AfterTrickyAttack { get; set; }
    /// <summary>
    /// This is null unless the judge's call was wrong; in that case it holds the team the wrong
    /// call went against.
    /// </summary>
    [XmlElement("TeamSuffered")] public long? Pr_TeamSufferer { get; set; }

    public bool IsDecisionError()
    {
        bool ret = true;
        if(Pr_DecisionMade == Pr_DecisionShouldBe){
            ret = false;
        }
        return ret;
    }
}

[XmlRoot("GameRulesJudgeInfo")]
public class GameRulesJudgeInfo
{
    public GameRulesJudgeInfo()
    {
    }

    /// <summary>
    /// Each decision replaces this single entry, so it holds only the latest call.
    /// </summary>
    [XmlElement("GameRulesJudgeEntry", typeof(GameRulesJudgeEntry))] public GameRulesJudgeEntry Pr_LastJudgeDecisiion { get; set; }
    [XmlElement("Enabled")] public bool Pr_JudgeEnabled { get; set; }
    [XmlElement("CanCheckNet")] public bool Pr_CanCheckNet { get; set; }
}

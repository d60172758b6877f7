/*
 * Holds one player's substitution state: id, match position, waiting and reverse-change flags,
 * candidate partner ids and a cancel reason.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerChangeDataInfo {
    public PlayerChangeDataInfo() {
        Pr_PossibleChangesWithPlayersId = new List<long>();
        // A new instance starts with an empty candidate list rather than null, and with
        // InvalidChange as its reason.
        Pr_ChangeCancelReason = En_ChangeCancelReason.InvalidChange;
    }

    public long Pr_PlayerId { get; set; }
    public En_PositionInMatch Pr_CurrentPosition { get; set; }
    public bool Pr_IsWaitingForChange { get; set; }
    public bool Pr_HasReverseChange { get; set; }
    public List<long> Pr_PossibleChangesWithPlayersId { get; set; }
    public En_ChangeCancelReason Pr_ChangeCancelReason { get; set; }
}

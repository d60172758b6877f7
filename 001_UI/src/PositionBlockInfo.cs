/*
 * Pairs the players in a block with a 2D block position; the constructor stores the given list
 * reference as is.
 */
using System.Collections.Generic;
using UnityEngine;

public class PositionBlockInfo {
    public PositionBlockInfo(List<PlayerScript> vrpPlayersInBlock, Vector2 vrpBlockPosition) {
        Pr_PlayersInBlock = vrpPlayersInBlock;
        Pr_BlockPosition = vrpBlockPosition;
    }

    public List<PlayerScript> Pr_PlayersInBlock { get; set; }
    public Vector2 Pr_BlockPosition { get; set; }
}

/*
 * Moves a team's players so that they cover a position block. CoverBlock picks which of two blocks
 * to cover, takes the x midpoint of that block and passes it to one of three layouts: central,
 * open-straight side or closed-straight side. Each layout builds three second-line zones. When the
 * blocks' players number fewer than three, it also builds one or two first-line zones. All zones
 * come from CreateCenterOfZoneInPosition, which clamps x and flips the depth sign for a team that
 * isn't up. The shared TeamPositionController and its current position set turn the zones into
 * points and move the second line first, then the front players. The side layouts draw their cover
 * type at random unless the caller passes something other than DEBUG_NONE.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Keeps only the two references given to the constructor. Every call reads the controller's
/// current position set afresh, so each layout works from whatever set is active at that moment.
/// </summary>
public class TeamPositionBlockCover {

    /// <summary>
    /// Read only for IsTeamUp, which decides the sign of the depth coordinate of every zone built
    /// here.
    /// </summary>
    private TeamScript vrcTeam;
    /// <summary>
    /// Supplies the current position set (front players, second line, zone-to-point conversion),
    /// the left-to-right sort and the actual player moves.
    /// </summary>
    private TeamPositionController vrcController;
    

    
    //ATRIBUTOS-------------------------------------------------------------------------------

    //CONSTRUTORAS----------------------------------------------------------------------------

    public TeamPositionBlockCover(TeamScript vrpTeam,TeamPositionController vrpController) {
        vrcTeam = vrpTeam;
        vrcController = vrpController;
    }

    //MÉTODOS---------------------------------------------------------------------------------

    public void CoverBlock(PositionBlockInfo vrpBlockInfo, En_PositionBlockCoverType vrpBlockCoverType = En_PositionBlockCoverType.DEBUG_NONE, PositionBlockInfo vrpBlockImitated = null){

        // Chooses the block that anchors the layout. With only one block given it is that one.
        // With both given, the block holding more players wins, and a tie keeps vrpBlockInfo.
        PositionBlockInfo blockToCover = null;

        if (vrpBlockInfo == null && vrpBlockImitated != null)
        {
            blockToCover = vrpBlockImitated;
        }
        else if (vrpBlockInfo!= null && vrpBlockImitated == null )
        {
            blockToCover = vrpBlockInfo;
        }
        else
        {
            // Example: 1 player in vrpBlockInfo and 2 in vrpBlockImitated picks the imitated
            // block, which leaves vrpBlockInfo as the partner block.
            blockToCover = (vrpBlockInfo.Pr_PlayersInBlock.Count < vrpBlockImitated.Pr_PlayersInBlock.Count) ? vrpBlockImitated : vrpBlockInfo;
        }


        //Se for o bloco imitando, transformamos o block to cover em bloco imitado
        PositionBlockInfo blockAsCover = blockToCover == vrpBlockInfo ? vrpBlockImitated : vrpBlockInfo;

        // The unchosen block, which may be null, travels to the layout methods as the partner, so
        // they count both blocks' players when working out how many must still step up.
        float centerBlock = CenterXBlockPosition(blockToCover);

        // A midpoint at least 1.7 from zero counts as a side block, and its sign sets the side. A
        // block centred at -2.5 takes a side layout with vrpRight false, while one centred at 1.2
        // takes the central layout.
        if (Mathf.Abs(centerBlock) >= 1.7)
        {
            // A side block whose bound reaches the edge limit gets the closed layout, whose zones
            // lie further inward from x than the open layout's.
            if (IsBlockWithClosedStraight(blockToCover))
            {
                CoverBlockWithClosedStraight(blockToCover, centerBlock > 0, centerBlock, vrpBlockCoverType, blockAsCover);
            }
            else
            {
                CoverBlockWithOpenStraight(blockToCover, centerBlock > 0, centerBlock, vrpBlockCoverType, blockAsCover);
            }
        }
        else
        {
            CoverBlockWithCenter(blockToCover, centerBlock, vrpBlockCoverType, blockAsCover);
        }
    }




    /// <summary>
    /// Central layout: three second-line zones spread evenly around the midpoint, plus first-line
    /// zones on one or both sides for any players still missing from the three-player block.
    /// </summary>
    void CoverBlockWithCenter(PositionBlockInfo vrpBlockInfo, float vrpBlockCenter, En_PositionBlockCoverType vrpBlockCoverType, PositionBlockInfo vrpBlockImitated)
    {
        var zoneArray = new Rect[3];

        //caso ele seja um cover de emergencia, daí a gente posiciona ele no meio e joga as duas outras linhas.
        En_PositionBlockCoverType coverType = RandomCoverType();
        if (vrpBlockCoverType != En_PositionBlockCoverType.DEBUG_NONE) coverType = vrpBlockCoverType;

        Rect zoneCenter = new Rect();
        Rect zoneRight = new Rect();
        Rect zoneLeft = new Rect();

        // Counts the players who must step up to fill a block of three. For example, 1 player in
        // the block and 1 in the partner gives 1. Full or overfull blocks give zero or less, and
        // then no first-line zones are made.
        int playersToMove = 3 - vrpBlockInfo.Pr_PlayersInBlock.Count - (vrpBlockImitated != null ? vrpBlockImitated.Pr_PlayersInBlock.Count : 0);

        // Merges both blocks' players so the front-player query sees everyone already in the
        // block.
        List<PlayerScript> vrpPlayersInBlocks = new List<PlayerScript>(3);
        foreach (var player in  vrpBlockInfo.Pr_PlayersInBlock)
        {
            vrpPlayersInBlocks.Add( player );
        }
        if (vrpBlockImitated != null)
        {
            foreach (var p in vrpBlockImitated.Pr_PlayersInBlock)
            {
                vrpPlayersInBlocks.Add(p);
            }
        }
        
        List<PlayerScript> playersToMoveList = null;
        Rect[] zonesToMove = null;
        // The zone array is sized from the players the position set returns. The branches below
        // write playersToMove entries into it, starting at index 0.
        if(playersToMove > 0) {
            List<PlayerScript> frontPlayers = vrcController.Pr_CurrentPositionSet.GetFrontPlayers(vrpPlayersInBlocks,false);
            // Sorted so that player indexes line up with the first-line zones, which are stored in
            // ascending x.
            playersToMoveList = vrcController.SortPlayersFromLeftToRight(frontPlayers);
            zonesToMove = new Rect[playersToMoveList.Count];
        }
             
        //criar as zonas para os bloqueios dos cantos.
        zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter + 3.5f, 5f);
        // Default layout: the middle zone is 5.5 deep, and the outer two are 5 deep at 3.5 either
        // side of the midpoint.
        zoneCenter = CreateCenterOfZoneInPosition(vrpBlockCenter, 5.5f);
        zoneRight = CreateCenterOfZoneInPosition(vrpBlockCenter - 3.5f, 5f);

        //Caso seja essa situação, os jogadores foram de enterro, logo devem mudar para a linha do gol
        if (playersToMove == 2)
        {
            // With two movers, the first-line zones sit 3.25 either side at depth 2.8, and the
            // outer second-line zones close in to 2.75 and drop back to 6.25. A midpoint of 1 puts
            // the first-line zones at -2.25 and 4.25.
            zonesToMove[0] = CreateCenterOfZoneInPosition(vrpBlockCenter - 3.25f, 2.8f);
            zonesToMove[1] = CreateCenterOfZoneInPosition(vrpBlockCenter + 3.25f, 2.8f);
            zoneRight= CreateCenterOfZoneInPosition(vrpBlockCenter - 2.75f, 6.25f);
            zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter + 2.75f, 6.25f);
        }else if (playersToMove == 1)
        {
            // A single mover goes to whichever side point is nearer. Those points lie at height
            // and depth zero, so the player's current depth also counts in the distance.
            float leftZone = vrpBlockCenter - 3.25f;
            float rightZone = vrpBlockCenter + 3.25f;
            var distanceFromRightZone = Vector3.Distance(playersToMoveList[0].transform.position, new Vector3(rightZone, 0f, 0f));
            var distanceFromLeftZone = Vector3.Distance(playersToMoveList[0].transform.position, new Vector3(leftZone, 0f, 0f));
            
            // Only the second-line zone on the mover's side is pulled in and back. The opposite
            // zone keeps its default.
            if(distanceFromRightZone < distanceFromLeftZone) {
                zonesToMove[0] = CreateCenterOfZoneInPosition(rightZone, 2.8f);
                //Cria as zonas de bloqueio.
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter + 2.75f, 6.25f);
            }
            else {
                zonesToMove[0] = CreateCenterOfZoneInPosition(leftZone, 2.8f);
                //Cria as zonas de bloqueio.
                zoneRight = CreateCenterOfZoneInPosition(vrpBlockCenter - 2.75f, 6.25f);
            }
        }

        // Index 0 gets the lowest x (midpoint - 3.5, or - 2.75), matching the left-to-right order
        // of the sorted second line.
        zoneArray[0] = zoneRight;
        zoneArray[1] = zoneCenter;
        zoneArray[2] = zoneLeft;


        // Second-line players fill the three zones first, then the first-line movers. In both
        // calls, players and points go in as parallel, index-aligned collections.
        List<PlayerScript> secondLinePlayers = vrcController.Pr_CurrentPositionSet.GetPlayersFromSecondLine();
        List<PlayerScript> secondLineOrdenedByPlayers = vrcController.SortPlayersFromLeftToRight(secondLinePlayers);

        Vector3[] positionsToMove = CreatePositionsFromZones(zoneArray);

        MovePlayersToPositions(secondLineOrdenedByPlayers, positionsToMove);

        if (zonesToMove!= null)
        {
            Vector3[] firstLinePositions = CreatePositionsFromZones(zonesToMove);
            MovePlayersToPositions(playersToMoveList, firstLinePositions);
        }
    }

    /// <summary>
    /// Side layout for a block whose bounds stay clear of the edge limit. Each cover type has its
    /// own offsets for 2, 1 or 0-or-fewer movers. zoneLeft is measured from the midpoint, and every
    /// other zone from x.
    /// </summary>
    void CoverBlockWithOpenStraight(PositionBlockInfo vrpBlockInfo, bool vrpRight, float vrpBlockCenter, En_PositionBlockCoverType vrpBlockCoverType, PositionBlockInfo vrpBlockImitated)
    {
        float mult = 1;
        float x = 0;
        var zoneArray = new Rect[3];

        //caso ele seja um cover de emergencia, daí a gente posiciona ele no meio e joga as duas outras linhas.
        En_PositionBlockCoverType coverType = RandomCoverType();
        if (vrpBlockCoverType != En_PositionBlockCoverType.DEBUG_NONE) coverType = vrpBlockCoverType;

        mult = vrpRight ? -1 : 1;
        // mult is -1 and x is the block's .x bound when the midpoint is positive; otherwise mult
        // is 1 and x is .y. With bounds 2 and 4, the midpoint is 3, x is 2 and mult is -1, so a
        // Normal cover with no movers puts zoneCenter at 1, zoneLeft at 5 and zoneRight at -1.25.
        x = vrpRight ? vrpBlockInfo.Pr_BlockPosition.x : vrpBlockInfo.Pr_BlockPosition.y;

        Rect zoneCenter = new Rect();
        Rect zoneRight = new Rect();
        Rect zoneLeft = new Rect();

        List<PlayerScript> playersToMove = null;

        List<PlayerScript> playersInBlock = new List<PlayerScript>(3);
        foreach (var player in vrpBlockInfo.Pr_PlayersInBlock)
        {
            playersInBlock.Add(player);
        }
        if (vrpBlockImitated != null)
        {
            foreach (var p in vrpBlockImitated.Pr_PlayersInBlock)
            {
                playersInBlock.Add(p);
            }
        }
        
        // Counts the merged list, which gives the same number as the central layout: the players
        // of both blocks subtracted from 3.
        int playersToMoveValue = 3 - playersInBlock.Count;
        
        Rect[] firstLineZones = null;
        if (playersToMoveValue > 0)
        {
            //criar os vetores para mover as posições necessárias e mover as posições que estão fora de posição.
            var frontPlayers = vrcController.Pr_CurrentPositionSet.GetFrontPlayers(playersInBlock, false);
            playersToMove = vrcController.SortPlayersFromLeftToRight(frontPlayers);
            // Sized from the returned front players. The branches below fill as many entries as
            // there are movers.
            firstLineZones = new Rect[playersToMove.Count];
        }

        if (coverType == En_PositionBlockCoverType.Normal)
        {
            if (playersToMoveValue == 2)
            {
                // With two movers, firstLineZones[0] is the deeper zone, 4 along from x, and [1]
                // the shallower one at 1.
                firstLineZones[1] = CreateCenterOfZoneInPosition(x + (1f * mult), 2.5f);
                firstLineZones[0] = CreateCenterOfZoneInPosition(x + (4f * mult), 3.5f);
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter - (2f * mult), 4.75f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (1 * mult), 5.75f);
                zoneRight = CreateCenterOfZoneInPosition(x + (3.75f * mult), 5.25f);
            }
            else if (playersToMoveValue == 1)
            {
                firstLineZones[0] = CreateCenterOfZoneInPosition(x + (3 * mult), 2.75f);
                //Cria as zonas de bloqueio.
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter - (2f * mult), 4.75f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (0.5f * mult), 5.75f);
                zoneRight = CreateCenterOfZoneInPosition(x + (3.25f * mult), 4.5f);
            }
            else
            {
                //Cria as zonas de bloqueio.
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter - (2f * mult), 4.75f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (1f * mult), 5.75f);
                zoneRight = CreateCenterOfZoneInPosition(x + (3.25f * mult), 4.5f);
            }
        }
        else if (coverType == En_PositionBlockCoverType.Option)
        {
            // Option pushes the second-line zone on the far side of x and the first-line zones
            // further along the mult direction than Normal does, e.g. 4.5 instead of 3.75 for two
            // movers.
            if (playersToMoveValue == 2)
            {
                firstLineZones[0] = CreateCenterOfZoneInPosition(x + (5f * mult), 3.5f);
                firstLineZones[1] = CreateCenterOfZoneInPosition(x + (1.75f * mult), 2.5f);
                zoneRight = CreateCenterOfZoneInPosition(x + (4.5f * mult), 5.25f);
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter - (1f * mult), 5.25f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (1 * mult), 5.5f);
            }
            else if (playersToMoveValue == 1)
            {
                firstLineZones[0] = CreateCenterOfZoneInPosition(x + (4.5f * mult), 3);
                zoneRight = CreateCenterOfZoneInPosition(x + (4.5f * mult), 5.55f);
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter - (1 * mult), 4.75f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (1 * mult), 5.5f);
            }
            else
            {
                zoneRight = CreateCenterOfZoneInPosition(x + (4.25f * mult), 4);
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter - (1 * mult), 4.75f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (1 * mult), 5.5f);
            }
        }
        else if (coverType == En_PositionBlockCoverType.Assurance)
        {
            // Assurance puts the centre zone on the other side of x (x - mult) and keeps the
            // midpoint zone shallower, at 4.25 deep.
            if (playersToMoveValue == 2)
            {
                firstLineZones[1] = CreateCenterOfZoneInPosition(x + (1 * mult), 2.75f);
                firstLineZones[0] = CreateCenterOfZoneInPosition(x + (3.5f * mult), 3);
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter - (1.5f * mult), 4.25f);
                zoneCenter = CreateCenterOfZoneInPosition(x - (1 * mult), 5.6f);
                zoneRight = CreateCenterOfZoneInPosition(x + (3.25f * mult), 5.15f);
            }
            else if (playersToMoveValue == 1)
            {
                firstLineZones[0] = CreateCenterOfZoneInPosition(x + (2.75f * mult), 2.25f);
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter - (1.5f * mult), 4.25f);
                zoneCenter = CreateCenterOfZoneInPosition(x - (1 * mult), 5.25f);
                zoneRight = CreateCenterOfZoneInPosition(x + (3.75f * mult), 5.25f);
            }
            else
            {
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter - (1.5f * mult), 4.25f);
                zoneCenter = CreateCenterOfZoneInPosition(x - (1 * mult), 5.25f);
                zoneRight = CreateCenterOfZoneInPosition(x + (3.25f * mult), 4.75f);
            }
        }

        // The slots fill in ascending x on either side. On the positive side zoneRight (x - k) is
        // smallest and zoneLeft (midpoint + k) largest; on the negative side it is the reverse.
        zoneArray[1] = zoneCenter;

        //caso seja o block da direita na pos 0 vai o jogador da esquerda 
        if (vrpRight)
        {
            zoneArray[2] = zoneLeft;
            zoneArray[0] = zoneRight;
        }
        else
        {
            zoneArray[0] = zoneLeft;
            zoneArray[2] = zoneRight;

            // On the negative side the two first-line zones were built with [0] at larger x, so
            // they are swapped to keep ascending order. For example, x = -4 under Normal gives [0]
            // at 0 and [1] at -3, which become -3 and 0. A single mover needs no swap.
            if (firstLineZones != null && firstLineZones.Length == 2)
            {
                var a = firstLineZones[1];
                firstLineZones[1] = firstLineZones[0];
                firstLineZones[0] = a;
            }
        }

        List<PlayerScript> secondLinePlayers = vrcController.Pr_CurrentPositionSet.GetPlayersFromSecondLine();
        List<PlayerScript> sortedSecondLinePlayers = vrcController.SortPlayersFromLeftToRight(secondLinePlayers);
        
        // Despite its name, firstLinePositions holds the second-line points. The first-line movers
        // are placed afterwards from zonePositions.
        Vector3[] firstLinePositions = CreatePositionsFromZones(zoneArray);

        MovePlayersToPositions(sortedSecondLinePlayers, firstLinePositions);

        if (firstLineZones != null)
        {
            Vector3[] zonePositions = CreatePositionsFromZones(firstLineZones);
            MovePlayersToPositions(playersToMove, zonePositions);
        }

    }

    /// <summary>
    /// Same flow as the open-straight layout, used when a block bound reaches the edge limit. Only
    /// the offsets differ: zoneLeft sits half a unit from the midpoint in the mult direction, and
    /// the other zones lie 2 to 7 units from x.
    /// </summary>
    void CoverBlockWithClosedStraight(PositionBlockInfo vrpBlockInfo, bool vrpRight, float vrpBlockCenter, En_PositionBlockCoverType vrpBlockCoverType, PositionBlockInfo vrpBlockImitated)
    {
        float mult = 1;
        float x = 0;
        var zoneArray = new Rect[3];

        //caso ele seja um cover de emergencia, daí a gente posiciona ele no meio e joga as duas outras linhas.
        En_PositionBlockCoverType coverType = RandomCoverType();
        if (vrpBlockCoverType != En_PositionBlockCoverType.DEBUG_NONE) coverType = vrpBlockCoverType;

        mult = vrpRight ? -1 : 1;
        // Example: a midpoint of 4 with bounds 3 and 5 gives x = 3 and mult -1. A Normal cover
        // with no movers then puts zoneLeft at 3.5, zoneCenter at -0.15 and zoneRight at -2.25.
        x = vrpRight ? vrpBlockInfo.Pr_BlockPosition.x : vrpBlockInfo.Pr_BlockPosition.y;

        Rect zoneCenter = new Rect();
        Rect zoneRight = new Rect();
        Rect zoneLeft = new Rect();

        List<PlayerScript> playersToMove = null;

        List<PlayerScript> playersInBlock = new List<PlayerScript>(3);
        foreach (var player in vrpBlockInfo.Pr_PlayersInBlock)
        {
            playersInBlock.Add(player);
        }
        if (vrpBlockImitated != null)
        {
            foreach (var p in vrpBlockImitated.Pr_PlayersInBlock)
            {
                playersInBlock.Add(p);
            }
        }
        
        // Players of both blocks subtracted from 3. Zero or fewer means the second line alone is
        // moved.
        int playersToMoveValue = 3 - playersInBlock.Count;

        Rect[] firstLineZones = null;
        if (playersToMoveValue > 0){
            //criar os vetores para mover as posições necessárias.
            var frontPlayers = vrcController.Pr_CurrentPositionSet.GetFrontPlayers(playersInBlock, false);
            playersToMove = vrcController.SortPlayersFromLeftToRight(frontPlayers);
            firstLineZones = new Rect[playersToMove.Count];
        }

        if (coverType == En_PositionBlockCoverType.Normal)
        {
            if (playersToMoveValue == 2)
            {
                // The deeper first-line zone sits 7 along from x at depth 4, and the shallower one
                // 3 along at depth 2.5.
                firstLineZones[1] = CreateCenterOfZoneInPosition(x + (3f * mult), 2.5f);
                firstLineZones[0] = CreateCenterOfZoneInPosition(x + (7f * mult), 4f);
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter + (.5f * mult), 4.75f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (2.75f * mult), 5.75f);
                zoneRight = CreateCenterOfZoneInPosition(x + (5.25f * mult), 6f);
            }
            else if (playersToMoveValue == 1)
            {
                firstLineZones[0] = CreateCenterOfZoneInPosition(x + (4.25f * mult), 2.75f);
                //Cria as zonas de bloqueio.
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter + (.5f * mult), 4.75f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (2.5f * mult), 5.75f);
                zoneRight = CreateCenterOfZoneInPosition(x + (4.75f * mult), 5f);
            }
            else
            {
                //Cria as zonas de bloqueio.
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter + (.5f * mult), 4.75f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (3.15f * mult), 5.75f);
                zoneRight = CreateCenterOfZoneInPosition(x + (5.25f * mult), 4.5f);
            }
        }
        else if (coverType == En_PositionBlockCoverType.Option)
        {
            if (playersToMoveValue == 2)
            {
                firstLineZones[0] = CreateCenterOfZoneInPosition(x + (6 * mult), 3.5f);
                firstLineZones[1] = CreateCenterOfZoneInPosition(x + (3.75f * mult), 2.5f);
                zoneRight = CreateCenterOfZoneInPosition(x + (6.5f * mult), 5.25f);
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter + (.5f * mult), 4.75f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (3.75f * mult), 5.25f);
            }
            else if (playersToMoveValue == 1)
            {
                firstLineZones[0] = CreateCenterOfZoneInPosition(x + (4.5f * mult), 3);
                zoneRight = CreateCenterOfZoneInPosition(x + (6 * mult), 5.25f);
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter + (.5f * mult), 5.25f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (3f * mult), 6f);
            }
            else
            {
                zoneRight = CreateCenterOfZoneInPosition(x + (5.55f * mult), 4f);
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter + (.5f * mult), 4.75f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (3 * mult), 5.5f);
            }
        }
        else if (coverType == En_PositionBlockCoverType.Assurance)
        {
            if (playersToMoveValue == 2)
            {
                firstLineZones[1] = CreateCenterOfZoneInPosition(x + (3 * mult), 2.75f);
                firstLineZones[0] = CreateCenterOfZoneInPosition(x + (6 * mult), 4f);
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter + (.5f * mult), 3.25f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (2 * mult), 5.25f);
                zoneRight = CreateCenterOfZoneInPosition(x + (4.25f * mult), 5f);
            }
            else if (playersToMoveValue == 1)
            {
                firstLineZones[0] = CreateCenterOfZoneInPosition(x + (3.75f * mult), 2.75f);
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter + (.5f * mult), 3.25f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (2 * mult), 5.25f);
                zoneRight = CreateCenterOfZoneInPosition(x + (4.75f * mult), 5f);
            }
            else
            {
                zoneLeft = CreateCenterOfZoneInPosition(vrpBlockCenter + (.5f * mult), 3.25f);
                zoneCenter = CreateCenterOfZoneInPosition(x + (2 * mult), 5.25f);
                zoneRight = CreateCenterOfZoneInPosition(x + (4.75f * mult), 4.75f);
            }
        }

        zoneArray[1] = zoneCenter;

        //caso seja o block da direita na pos 0 vai o jogador da esquerda 
        if (vrpRight)
        {
            zoneArray[2] = zoneLeft;
            zoneArray[0] = zoneRight;
        }
        else
        {
            zoneArray[0] = zoneLeft;
            zoneArray[2] = zoneRight;

            // Same swap as in the open layout, so the two first-line zones stay in ascending x, as
            // the left-to-right players are.
            if (firstLineZones != null && firstLineZones.Length == 2)
            {
                var a = firstLineZones[1];
                firstLineZones[1] = firstLineZones[0];
                firstLineZones[0] = a;
            }
        }

        List<PlayerScript> secondLinePlayers = vrcController.Pr_CurrentPositionSet.GetPlayersFromSecondLine();
        List<PlayerScript> sortedSecondLinePlayers = vrcController.SortPlayersFromLeftToRight(secondLinePlayers);

        Vector3[] firstLinePositions = CreatePositionsFromZones(zoneArray);

        MovePlayersToPositions(sortedSecondLinePlayers, firstLinePositions);

        if (firstLineZones != null)
        {
            Vector3[] zonePositions = CreatePositionsFromZones(firstLineZones);
            MovePlayersToPositions(playersToMove, zonePositions);
        }

    }

    /// <summary>
    /// UnityEngine.Random.Range with int arguments excludes the upper bound. So 0, 1 and 2 each
    /// come up about a third of the time and map to Normal, Option and Assurance.
    /// </summary>
    En_PositionBlockCoverType RandomCoverType()
    {
        switch (UnityEngine.Random.Range(0, 3))
        {
            case 0:
                return En_PositionBlockCoverType.Normal;

            case 1:
                return En_PositionBlockCoverType.Option;

            default:
                return En_PositionBlockCoverType.Assurance;
        }
    }

    /// <summary>
    /// True when the .y bound comes within 0.2 of MatchConstants.BLOCK_MAX_X_VALUE, or the .x bound
    /// comes within 0.2 of its negative. Either test can pass whichever side the midpoint is on.
    /// </summary>
    bool IsBlockWithClosedStraight(PositionBlockInfo vrpBlockInfo)
    {
        var RightPositionBlock = vrpBlockInfo.Pr_BlockPosition.x;
        var LeftPositionBlock = vrpBlockInfo.Pr_BlockPosition.y;
        var positionToAnalyze = MatchConstants.BLOCK_MAX_X_VALUE - 0.2f;
        return LeftPositionBlock >= positionToAnalyze || RightPositionBlock <= -positionToAnalyze;
    }

    void MovePlayersToPositions(List<PlayerScript> vrpPlayers, Vector3[] vrpPositions)
    {
        // Every layout moves players only through this pass-through to the controller.
        vrcController.MovePlayersToPositions(vrpPlayers, vrpPositions);
    }

    Vector3[] CreatePositionsFromZones(Rect[] vrpZones) {
        // Turns each zone into a point through the current position set, with both extra arguments
        // fixed at 0.1.
        return vrcController.Pr_CurrentPositionSet.CreatePositionsFromZones(vrpZones, 0.1f, 0.1f);
    }

    /// <summary>
    /// Builds a width-by-height Rect centred on x and a depth of ±z. x is first clamped to
    /// ±MAX_PLAYER_X_POS, and z keeps its sign only for a team that is up, so a depth of 5.5
    /// becomes -5.5 for the other team.
    /// </summary>
    public Rect CreateCenterOfZoneInPosition(float vrpX, float vrpZ, float vrpZoneWidth = 3f, float vrpZoneHeight = 3f)
    {
        Rect resultRect = new Rect();
        // Size is set before the centre, because assigning center places the corner at the centre
        // minus half the size. A default 3-by-3 zone centred at (1, 5) spans -0.5 to 2.5 in x and
        // 3.5 to 6.5 in y.
        resultRect.width = vrpZoneWidth;
        resultRect.height = vrpZoneHeight;
        vrpX = Mathf.Max(-MatchConstants.MAX_PLAYER_X_POS, vrpX);
        vrpX = Mathf.Min(vrpX, MatchConstants.MAX_PLAYER_X_POS);
        // For a team that isn't up, the two-argument Vector3 converts to a Vector2 by dropping its
        // zero third component, leaving (x, -z).
        if (vrcTeam.IsTeamUp)
            resultRect.center = new Vector2(vrpX, vrpZ);
        else
            resultRect.center = new Vector3(vrpX, -vrpZ);
        return resultRect;
    }

    /// <summary>
    /// Midpoint of the block's two x bounds, computed as .x plus half the span. Bounds 2 and 5 give
    /// 2 + 1.5 = 3.5, and swapping the bounds gives the same result.
    /// </summary>
    float CenterXBlockPosition(PositionBlockInfo vrpBlockInfo) {
        float value = (vrpBlockInfo.Pr_BlockPosition.y - vrpBlockInfo.Pr_BlockPosition.x) / 2;
        return vrpBlockInfo.Pr_BlockPosition.x + value;
    }


}

/*
 * Supplies the court layout for one team formation. For serving, receiving the opponent's serve,
 * attacking, defending and defending a serve, it builds six zones, turns them into six player
 * positions through the base class helpers, and caches each array in a base class field, so later
 * calls return the same array. Slot indices tie the methods together: slots 0, 2 and 5 are the
 * front line, and 1, 3 and 4 the second line. Slot 3 serves, and slot 4 is where the libero
 * belongs.
 */
using UnityEngine;

public class TeamPositionP6 : TeamPositionBase
{
	public TeamPositionP6 ()
	{
	}
	public override Vector3[] GetPositionForServingTeam ()
	{
		// After the first call the cached array is returned, so while the field stays set the
		// serving spot chosen below is not picked again.
		if(Pr_PositionsServe != null)
		{
			return Pr_PositionsServe;
		}
		
		// Slots are filled out of numeric order, but each of the six indices is assigned exactly
		// once before conversion.
		Rect[] positions = new Rect[6];
		positions[0] = CreateCenterOfZoneInPosition(new Vector2(0f, 1f),3f,3f);
		positions[2] = CreateCenterOfZoneInPosition(new Vector2(3f, 1f),3f,3f);
		positions[1] = CreateCenterOfZoneInPosition(new Vector2(0.5f, 5.5f),3f,3f);
		// Slot 3 is the server's zone; its height is 1 instead of the 3 used by the other five
		// zones.
		positions[3] = CreateCenterOfZoneInPosition(new Vector2(3f, 10.5f),3f,1f);
		positions[4] = CreateCenterOfZoneInPosition(new Vector2(-3f, 5.5f),3f,3f);
		positions[5] = CreateCenterOfZoneInPosition(new Vector2(-3f, 1f),3f,3f);
		Pr_PositionsServe = CreatePositionsFromZones(positions,0.1f,0.1f);
		// Overwrites the converted slot 3 in the cached array with the result of
		// CreateServingPositionRandom for the server's zone, so the player GetServingPlayer
		// returns at index 3 stands in that zone.
		Pr_PositionsServe[3] = CreateServingPositionRandom(positions[3]);

		return Pr_PositionsServe;
	}
	public override  Vector3[] GetPositionsAfterOpponentServe ()
	{
		if(Pr_PositionsAfterOpponentServe != null)
		{
			return Pr_PositionsAfterOpponentServe;
		}
		
		
		Rect[] positions = new Rect[6];
		// Uses the overload that takes the centre as two floats, as GetPositionsForTeamDefendServe
		// does; the other layouts pass a Vector2.
		positions[0] = CreateCenterOfZoneInPosition(4f,4f,3f,3f);
		positions[1] = CreateCenterOfZoneInPosition(1.5f,1.5f,3f,3f);
		positions[2] = CreateCenterOfZoneInPosition(0f,3.4f,3f,3f);
		positions[3] = CreateCenterOfZoneInPosition(-2f,3.6f,3f,3f);
		positions[4] = CreateCenterOfZoneInPosition(0f,5f,3f,3f);
		positions[5] = CreateCenterOfZoneInPosition(-4f,3.4f,3f,3f);
		
		Pr_PositionsAfterOpponentServe = CreatePositionsFromZones(positions,0.1f,0.1f);
		
		return Pr_PositionsAfterOpponentServe;
	}
	
	public override Vector3[] GetPositionsAttack ()
	{
		if(Pr_PositionsAttack != null)
		{
			return Pr_PositionsAttack;
		}
		
		Rect[] positions = new Rect[6];
		positions[0] = CreateCenterOfZoneInPosition(new Vector2(3.5f,3.4f),3f,3f);
		positions[1] = CreateCenterOfZoneInPosition(new Vector2(1f,1f),3f,3f);
		positions[2] = CreateCenterOfZoneInPosition(new Vector2(-1f,3.4f),3f,3f);
		positions[3] = CreateCenterOfZoneInPosition(new Vector2(0f,5f),3f,3f);
		positions[4] = CreateCenterOfZoneInPosition(new Vector2(-3.25f,5.5f),3f,3f);
		positions[5] = CreateCenterOfZoneInPosition(new Vector2(-3.5f,3.6f),3f,3f);

		Pr_PositionsAttack = CreatePositionsFromZones(positions,0.1f,0.1f);
		
		return Pr_PositionsAttack;
	} 
	public override Vector3[] GetPositionsDefend ()
	{
		if(Pr_PositionsDefend != null)
		{
			return Pr_PositionsDefend;
		}
		
		Rect[] positions = new Rect[6];
		positions[0] = CreateCenterOfZoneInPosition(new Vector2(3f,1f),3f,3f);
		positions[2] = CreateCenterOfZoneInPosition(new Vector2(0f,1f),3f,3f);
		positions[1] = CreateCenterOfZoneInPosition(new Vector2(3.25f,5.5f),3f,3f);
		positions[3] = CreateCenterOfZoneInPosition(new Vector2(0f,5.9f),3f,3f);
		positions[4] = CreateCenterOfZoneInPosition(new Vector2(-3.25f,5.5f),3f,3f);
		positions[5] = CreateCenterOfZoneInPosition(new Vector2(-3f,1f),3f,3f);
		
		Pr_PositionsDefend = CreatePositionsFromZones(positions,0.1f,0.1f);
		
		return Pr_PositionsDefend; 
	}
	
	public override En_ArrowDrawType[] GetDrawTypeForTeamDefendServe()
	{
		// A new six-entry array is built on every call, the same length as the position arrays;
		// unlike the positions it is not cached.
		return new En_ArrowDrawType[]{En_ArrowDrawType.ToTop,En_ArrowDrawType.ToTop,En_ArrowDrawType.ToBottom,
			En_ArrowDrawType.ToLeft,En_ArrowDrawType.ToTop,En_ArrowDrawType.ToLeft};
	}
	public override En_ArrowDrawType[] GetDrawTypeAfterOpponentServe()
	{
		return new En_ArrowDrawType[]{En_ArrowDrawType.ToRight,En_ArrowDrawType.ToLeft,En_ArrowDrawType.ToBottom,
			En_ArrowDrawType.ToBottom,En_ArrowDrawType.ToLeft,En_ArrowDrawType.ToLeft};
	} 
	public override Vector3[] GetPositionsForTeamDefendServe ()
	{
		if(Pr_PositionsDefendServe != null)
		{
			return Pr_PositionsDefendServe;
		}
		
		// The flag is set only when this layout is first built; calls that return the cache above
		// leave it untouched.
		Pr_WasReceivingServe = true;
		
		
		Rect[] positions = new Rect[6];
		//position 1
		positions[0] = CreateCenterOfZoneInPosition(2f,1.7f,3f,3f);
		//position 2
		positions[1] = CreateCenterOfZoneInPosition(0f,4.2f,3f,3f);
		//position 3
		positions[2] = CreateCenterOfZoneInPosition(4f,3.2f,3f,3f);
		//position 4
		positions[3] = CreateCenterOfZoneInPosition(3.2f,5.75f,3f,3f);
		//position 5
		positions[4] = CreateCenterOfZoneInPosition(-0.5f,6f,3f,3f);
		//position 6
		positions[5] = CreateCenterOfZoneInPosition(-3.25f,5.5f,3f,3f);
		
		Pr_PositionsDefendServe = CreatePositionsFromZones(positions,0.1f,0.1f);
		
		return Pr_PositionsDefendServe;
	}
	
	public override PlayerScript GetServingPlayer ()
	{
		// Index 3 is the BR slot in GetIndexCurrentlyPlayingPlayerForPositionInMatch, so the
		// back-right player serves, matching the slot replaced in GetPositionForServingTeam.
		return Pr_Team.Pr_CurrentlyPlayingPlayers[3];
	} 
	public override En_TeamPosition GetTeamPositionSet ()
	{
		return En_TeamPosition.POS_P6;
	}	
	public override bool IsPlayerFromSecondLine(PlayerScript vrpPlayer)
	{
		// Indices 3, 1 and 4 are the same set as GetPositionIndexSecondLinePlayers; any other
		// index, including one for a player not found, counts as not second line.
		int iIndex = Pr_Team.FindIndexOfPlayer(vrpPlayer);
		if(iIndex== 3 || iIndex==1 || iIndex == 4)
		{
			return true;
		}
		
		return false;
	}
	public override int[] GetPositionIndexFrontPlayers()
	{
		return new int[]{0,2,5}; 
	}
	public override int[] GetPositionIndexSecondLinePlayers()
	{
		return new int[]{3,1,4};
		
	}

	public override int GetPositionLiberoShouldBe()
	{
		// Slot 4 is BL in the match-position mapping below, so the libero belongs at back left.
		return 4;
	}
	public override int GetIndexCurrentlyPlayingPlayerForPositionInMatch(En_PositionInMatch vrpPosition)
	{
		// Front positions map to 5, 0 and 2 and back positions to 3, 1 and 4, matching the two
		// line arrays above; any other enum value yields -1, which is not a valid slot.
		switch(vrpPosition)
		{
		case En_PositionInMatch.FL:
			return 5;
		case En_PositionInMatch.FC:
			return 0;
		case En_PositionInMatch.FR:
			return 2;
			
		case En_PositionInMatch.BR:
			return 3; 
		case En_PositionInMatch.BC :
			return 1;
		case En_PositionInMatch.BL:
			return 4;
		}
		
		return -1;
	}
}

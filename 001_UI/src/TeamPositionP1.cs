/*
 * Supplies the court layout for rotation POS_P1, with six player slots indexed like
 * Pr_Team.Pr_CurrentlyPlayingPlayers. Each position getter builds six zone rects around fixed
 * centers, turns them into positions through the base helpers, and caches the array in a base
 * property. Later calls return that same array. Slots 2, 3 and 0 form the front row, slots 1, 4
 * and 5 the back row, and slot 1 serves. The arrow draw-type arrays use the same six slot indices.
 */
using UnityEngine;
using MatchOperation;

public class TeamPositionP1 : TeamPositionBase
{
	public TeamPositionP1 ()
	{
	}

	/// <summary>
	/// Slot 1 is the server (see GetServingPlayer). Its zone center sits far from the others. After
	/// the zones are converted, its position is replaced by CreateServingPositionRandom, so it is
	/// the only slot not taken from CreatePositionsFromZones.
	/// </summary>
	public override Vector3[] GetPositionForServingTeam ()
	{
		// The cached array is returned as is, so the random serving spot is picked only once per
		// cache. A caller that edits elements also edits the cache.
		if (Pr_PositionsServe != null) {
			return Pr_PositionsServe;
		}

		Rect[] rectsCenter = new Rect[6];

		rectsCenter[0] = CreateCenterOfZoneInPosition (new Vector2(-3f, 1.5f), 3, 3);
		rectsCenter[2] = CreateCenterOfZoneInPosition (new Vector2(0f, 1.5f), 3, 3);
		rectsCenter[1] = CreateCenterOfZoneInPosition (new Vector2(3f, 10.5f), 3, 1);
		rectsCenter[3] = CreateCenterOfZoneInPosition (new Vector2(3f, 1.5f), 3, 3);
		rectsCenter[4] = CreateCenterOfZoneInPosition (new Vector2(0f, 4.5f), 3, 3);
		rectsCenter[5] = CreateCenterOfZoneInPosition (new Vector2(-3f, 4.5f), 3, 3);

		Pr_PositionsServe = CreatePositionsFromZones (rectsCenter, 0.1f, 0.1f);
		Pr_PositionsServe [1] = CreateServingPositionRandom (rectsCenter[1]);

		return Pr_PositionsServe;
	}

	public override Vector3[] GetPositionsAfterOpponentServe ()
	{
		if (Pr_PositionsAfterOpponentServe != null) {
			return Pr_PositionsAfterOpponentServe;
		}


		Rect[] rectsCenter = new Rect[6];

		rectsCenter[0] = CreateCenterOfZoneInPosition (new Vector2(-4.5f, 4.5f), 3, 3);
		rectsCenter[1] = CreateCenterOfZoneInPosition (new Vector2(1f, 1.5f), 3, 3);
		rectsCenter[2] = CreateCenterOfZoneInPosition (new Vector2(-1.5f, 3.4f), 3, 3);

		rectsCenter[3] = CreateCenterOfZoneInPosition (new Vector2(4.25f, 3.7f), 3, 3);
		rectsCenter[4] = CreateCenterOfZoneInPosition (new Vector2(0f, 8f), 3, 3);
		rectsCenter[5] = CreateCenterOfZoneInPosition (new Vector2(0f, 3.9f), 3, 3);

		Pr_PositionsAfterOpponentServe = CreatePositionsFromZones (rectsCenter, 0.1f, 0.1f);

		return Pr_PositionsAfterOpponentServe;
	}



	/// <summary>
	/// Unlike the position arrays, this array is allocated fresh on every call, so callers may
	/// change it freely. Entry i is the arrow for slot i.
	/// </summary>
	public override En_ArrowDrawType[] GetDrawTypeForTeamDefendServe ()
	{
		En_ArrowDrawType[] drawTypes = new En_ArrowDrawType[6];

		drawTypes [0] = En_ArrowDrawType.ToBottom;
		drawTypes [1] = En_ArrowDrawType.ToRight;
		drawTypes [2] = En_ArrowDrawType.ToLeft;

		drawTypes [3] = En_ArrowDrawType.ToTop;
		drawTypes [4] = En_ArrowDrawType.ToTop;
		drawTypes [5] = En_ArrowDrawType.ToBottom;

		return drawTypes;
	}

	public override En_ArrowDrawType[] GetDrawTypeAfterOpponentServe ()
	{
		En_ArrowDrawType[] drawTypes = new En_ArrowDrawType[6];

		drawTypes [0] = En_ArrowDrawType.ToTop;
		drawTypes [1] = En_ArrowDrawType.ToLeft;
		drawTypes [2] = En_ArrowDrawType.ToLeft;

		drawTypes [3] = En_ArrowDrawType.ToRight;
		drawTypes [4] = En_ArrowDrawType.ToLeft;
		drawTypes [5] = En_ArrowDrawType.ToLeft;

		return drawTypes;
	}

	public override Vector3[] GetPositionsAttack ()
	{
		if (Pr_PositionsAttack != null) {
			return Pr_PositionsAttack;
		}

		Rect[] rectsCenter = new Rect[6];

		rectsCenter[0] = CreateCenterOfZoneInPosition (new Vector2(4f, 3.5f), 3, 3);
		rectsCenter[1] = CreateCenterOfZoneInPosition (new Vector2(1f, 1.5f), 3, 3);
		rectsCenter[2] = CreateCenterOfZoneInPosition (new Vector2(-1f, 3.6f), 3, 3);

		rectsCenter[3] = CreateCenterOfZoneInPosition (new Vector2(-4f, 3.5f), 3, 3);
		// Slots 5 and 4 are written out of order. Each rect is tied to its slot by index, so the
		// order of the writes has no effect.
		rectsCenter[5] = CreateCenterOfZoneInPosition (new Vector2(0f, 5.5f), 3, 3);
		rectsCenter[4] = CreateCenterOfZoneInPosition (new Vector2(-2.75f, 6.5f), 3, 3);

		Pr_PositionsAttack = CreatePositionsFromZones (rectsCenter, 0.1f, 0.1f);

		return Pr_PositionsAttack;
	}

	public override Vector3[] GetPositionsDefend ()
	{
		if (Pr_PositionsDefend != null) {
			return Pr_PositionsDefend;
		}

		Rect[] rectsCenter = new Rect[6];

		rectsCenter[0] = CreateCenterOfZoneInPosition (new Vector2(4f, 1f), 3, 3);
		rectsCenter[1] = CreateCenterOfZoneInPosition (new Vector2(3f, 6.5f), 3, 3);
		rectsCenter[2] = CreateCenterOfZoneInPosition (new Vector2(-1f, 1f), 3, 3);

		rectsCenter[3] = CreateCenterOfZoneInPosition (new Vector2(-4f, 1f), 3, 3);
		rectsCenter[5] = CreateCenterOfZoneInPosition (new Vector2(0f, 6.5f), 3, 3);
		rectsCenter[4] = CreateCenterOfZoneInPosition (new Vector2(-3f, 7.5f), 3, 3);

		Pr_PositionsDefend = CreatePositionsFromZones (rectsCenter, 0.1f, 0.1f);

		return Pr_PositionsDefend;
	}

	public override Vector3[] GetPositionsForTeamDefendServe ()
	{
		if (Pr_PositionsDefendServe != null) {
			return Pr_PositionsDefendServe;
		}
		// This flag is set only when the layout is first built. Once Pr_PositionsDefendServe is
		// cached, later calls return before reaching this line.
		Pr_WasReceivingServe = true;

		Rect[] rectsCenter = new Rect[6];

		rectsCenter[0] = CreateCenterOfZoneInPosition (new Vector2(-4f, 5f), 3, 3);
		rectsCenter[1] = CreateCenterOfZoneInPosition (new Vector2(4f, 7.5f), 3, 3);
		rectsCenter[2] = CreateCenterOfZoneInPosition (new Vector2(-1.5f, 3.5f), 3, 3);

		rectsCenter[3] = CreateCenterOfZoneInPosition (new Vector2(2.5f, 5.25f), 3, 3);
		rectsCenter[4] = CreateCenterOfZoneInPosition (new Vector2(0f, 7.5f), 3, 3);
		rectsCenter[5] = CreateCenterOfZoneInPosition (new Vector2(-3f, 6.5f), 3, 3);

		Pr_PositionsDefendServe = CreatePositionsFromZones (rectsCenter, 0.1f, 0.1f);

		return Pr_PositionsDefendServe;
	}
	public override PlayerScript GetServingPlayer ()
	{
		// Index 1 is the serving slot whose position GetPositionForServingTeam randomizes.
		return Pr_Team.Pr_CurrentlyPlayingPlayers[1];
	}

	public override En_TeamPosition GetTeamPositionSet ()
	{
		return En_TeamPosition.POS_P1;
	}

	public override bool IsPlayerFromSecondLine (PlayerScript vrpPlayer)
	{
		// Slots 1, 4 and 5 are the back row, the same set that GetPositionIndexSecondLinePlayers
		// returns. Any other index from FindIndexOfPlayer gives false.
		int indexPlayer = Pr_Team.FindIndexOfPlayer (vrpPlayer);

		switch (indexPlayer) {
			case 1:
			case 4:
			case 5:
			return true;
		}
		return false;
	}

	public override int[] GetPositionIndexFrontPlayers ()
	{
		// The order is 2, 3, 0, not sorted, and callers receive it in this order.
		return new int[]{ 2, 3, 0 };
	}
	public override int[] GetPositionIndexSecondLinePlayers ()
	{
		return new int[]{ 1, 4, 5 };
	}

	public override int GetPositionLiberoShouldBe ()
	{
		// Slot 4 is a back-row slot; it maps to BC below.
		return 4;
	}

	public override int GetIndexCurrentlyPlayingPlayerForPositionInMatch (En_PositionInMatch vrpPosition)
	{
		// The front spots FL, FC and FR map to slots 0, 2 and 3, the front set. The back spots BR,
		// BC and BL map to 1, 4 and 5. Any other enum value falls through to -1, so callers must
		// check for it before indexing the players.
		switch (vrpPosition) {
			case En_PositionInMatch.FL:
				return 0;
			case En_PositionInMatch.FC:
				return 2;
			case En_PositionInMatch.FR:
				return 3;
			case En_PositionInMatch.BR:
				return 1;
			case En_PositionInMatch.BC:
				return 4;
			case En_PositionInMatch.BL:
				return 5;
			}
		return -1;
	}
}

/*
 * Chooses which front-row players go up to block an opponent attack and moves them into a line
 * along x near the net. The front players come from the controller's current position set and are
 * sorted left to right. A first blocker is picked by the target's x zone, then a side partner,
 * then possibly the remaining non-libero player, with random checks that depend on pass strength
 * and distance. CalculateStartEndPositionInBlock then lays out an x span, each player gets a slot
 * in it and a random depth on the team's side, and the controller moves them. A swipe flag set by
 * OnSwipe is consumed by the next WithPossibleSwipe call, which may split the front row into a
 * SUPPOSED and an IMITATED block.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TeamPositionBlock 
{
	private TeamScript        vrcTeam;
	private TeamPositionController vrcController;

	/// <summary>
	/// One-shot flag: set by OnSwipe and cleared as soon as
	/// OnOpponentPlaymakerPlayedBallWithPossibleSwipe reads it, so a swipe affects only the next
	/// attack handled there.
	/// </summary>
	private bool 			  vrcSwipe;

	public TeamPositionBlock(TeamScript vrpCurrentTeam, TeamPositionController vrpController)
	{
		vrcTeam       = vrpCurrentTeam;
		vrcController = vrpController;
	}

	public void ClearSwipe()
	{
		vrcSwipe = false;
	}

	public void OnSwipe()
	{
		vrcSwipe = true;
	}

	/// <summary>
	/// Builds a block of up to vrpPlayersToBlockCount players around a given attack x with no
	/// chance rolls, so the only randomness is the depth. It returns the chosen players and their x
	/// span.
	/// </summary>
	public PositionBlockInfo OnOpponentPlaymakerPlayedBallDebug(int vrpPlayersToBlockCount, Vector3 vrpDebugAttackPosition)
	{
		List<PlayerScript> blockPlayers = new List<PlayerScript>(PlayerScript.PLAYER_IN_TEAM_COUNT);
		Vector2 startEndPositions       = Vector2.zero;

		List<PlayerScript> frontPlayers       = vrcController.Pr_CurrentPositionSet.GetFrontPlayers();
		List<PlayerScript> frontPlayersSorted = vrcController.SortPlayersFromLeftToRight(frontPlayers);

		// Example: x 0.8 gives index 1, the middle player; x -3 gives index 0; x 2 gives index 2,
		// or 1 when only two front players exist.
		int playerIndex = GetPlayerIndexFirstToBlock(vrpDebugAttackPosition, frontPlayersSorted);		
		blockPlayers.Add(frontPlayersSorted[playerIndex]);

		// The partner is looked up even for a one-player block, because the three-player case
		// below needs it as an exclusion.
		PlayerScript playerSecondInBlock = FindBestSidePlayer(frontPlayersSorted, blockPlayers[0], vrpDebugAttackPosition);

		if(vrpPlayersToBlockCount >= 2)
		{
			if(playerSecondInBlock != null) 
			{
				blockPlayers.Add(playerSecondInBlock);
			}
		}

		if(vrpPlayersToBlockCount == 3)
		{
			// Skips the first blocker, the partner and any libero, so a null partner still leaves
			// a candidate.
			PlayerScript playerRemaining = GetRemainingPlayer(frontPlayersSorted, blockPlayers[0], playerSecondInBlock);
			if(playerRemaining != null)
			{
				blockPlayers.Add(playerRemaining);
			}
		}

		// Only the count matters here, so the span can be computed before the players are
		// re-sorted.
		startEndPositions         = CalculateStartEndPositionInBlock(vrpDebugAttackPosition.x, PlayerScript.RANGE_IN_BLOCK_WIDTH, blockPlayers.Count);
		Vector3[] blockPositions  = new Vector3[blockPlayers.Count];

		// The players are sorted again so that slot 0, the leftmost, goes to the leftmost blocker
		// and slot order matches court order.
		blockPlayers              = vrcController.SortPlayersFromLeftToRight(blockPlayers);

		for(int i = 0; i < blockPlayers.Count; i++)
		{
			PlayerScript player = blockPlayers[i];
			// Each player stands at the centre of a slot: start + width * i + width / 2. For two
			// players the centres are start + w/2 and start + 1.5w.
			float posX          = startEndPositions.x + PlayerScript.RANGE_IN_BLOCK_WIDTH * i + (PlayerScript.RANGE_IN_BLOCK_WIDTH / 2.0f);
			// The depth is a random distance of 0.35 to 0.55 from the net, positive for a team
			// that IsTeamUp and negative otherwise.
			float posZ          = vrcTeam.IsTeamUp ? UnityEngine.Random.Range(0.35f, 0.55f) : UnityEngine.Random.Range(-0.35f, -0.55f);

			blockPositions[i] = new Vector3(posX, player.transform.position.y, posZ);
		}

		vrcController.MovePlayersToPositions(blockPlayers, blockPositions);

		return new PositionBlockInfo(blockPlayers, startEndPositions);
	}

	/// <summary>
	/// Rolls how many players block: a value of 0.1 or less gives 3 (10%), up to 0.8 gives 2 (70%),
	/// and above that the method returns null without moving anyone (20%).
	/// </summary>
	public PositionBlockInfo Prepare3PlayersBlock(PlayerTouchedBallInfo vrpInfo)
	{
		List<PlayerScript> blockPlayers = new List<PlayerScript>(PlayerScript.PLAYER_IN_TEAM_COUNT);
		Vector2 startEndPositions       = Vector2.zero;
		
		List<PlayerScript> frontPlayers       = vrcController.Pr_CurrentPositionSet.GetFrontPlayers();
		List<PlayerScript> frontPlayersSorted = vrcController.SortPlayersFromLeftToRight(frontPlayers);

		float random = UnityEngine.Random.value;
		int   playersCnt = 0;

		if(random <= 0.1f)
		{
			playersCnt = 3;
		}
		else if(random <= 0.8)
		{
			playersCnt = 2;
		}

		if(playersCnt == 0)
		{
			return null;
		}


		int playerIndex = GetPlayerIndexFirstToBlock(vrpInfo.Pr_TargetPostion, frontPlayersSorted);		
		blockPlayers.Add(frontPlayersSorted[playerIndex]);
		
		PlayerScript playerSecondInBlock = FindBestSidePlayer(frontPlayersSorted, blockPlayers[0], vrpInfo.Pr_TargetPostion);
		// The remaining player is found even when only two block, because the two-player branch at
		// the end moves that player aside.
		PlayerScript playerRemaining     = GetRemainingPlayer(frontPlayersSorted, blockPlayers[0], playerSecondInBlock);
		
		if(playersCnt >= 2)
		{
			if(playerSecondInBlock != null) 
			{
				blockPlayers.Add(playerSecondInBlock);
			}
		}
		
		if(playersCnt == 3)
		{
			if(playerRemaining != null)
			{
				blockPlayers.Add(playerRemaining);
			}
		}


		float desiredX    = vrpInfo.Pr_TargetPostion.x;
		float desiredDelta = 0.5f;
		// The block centre is jittered uniformly by up to 0.5 either way; a target at x 2.0 gives
		// a centre in [1.5, 2.5].
		desiredX           = UnityEngine.Random.Range(desiredX - desiredDelta, desiredX + desiredDelta);

		startEndPositions = CalculateStartEndPositionInBlock(desiredX, PlayerScript.RANGE_IN_BLOCK_WIDTH, blockPlayers.Count);
		Vector3[] blockPositions  = new Vector3[blockPlayers.Count];

		blockPlayers              = vrcController.SortPlayersFromLeftToRight(blockPlayers);

		for(int i = 0; i < blockPlayers.Count; i++)
		{
			PlayerScript player = blockPlayers[i];
			float posX          = startEndPositions.x + PlayerScript.RANGE_IN_BLOCK_WIDTH * i + (PlayerScript.RANGE_IN_BLOCK_WIDTH / 2.0f);
			float posZ          = vrcTeam.IsTeamUp ? UnityEngine.Random.Range(0.35f, 0.55f) : UnityEngine.Random.Range(-0.35f, -0.55f);
			
			blockPositions[i] = new Vector3(posX, player.transform.position.y, posZ);
		}

		vrcController.MovePlayersToPositionsDelayIfInMovement(blockPlayers, blockPositions, 0.2f);

		// In a two-player block the leftover player goes to the far side of the court instead of
		// staying idle. If the span starts at x 1.2 (> 0), that player is sent to x -4.1; if it
		// starts at -0.3, to 4.1.
		if(playersCnt == 2)
		{
			if(playerRemaining != null)
			{
				List<PlayerScript> playersRemaning = new List<PlayerScript>(PlayerScript.PLAYER_IN_TEAM_COUNT);
				playersRemaning.Add(playerRemaining);


				float desiredPlayerX = 0.0f;

				if(startEndPositions.x > 0.0f)
				{
					desiredPlayerX = -4.1f;
				}
				else
				{
					desiredPlayerX = 4.1f;
				}

				float posZRemain = vrcTeam.IsTeamUp ? UnityEngine.Random.Range(0.35f, 0.55f) : UnityEngine.Random.Range(-0.35f, -0.55f);
				Vector3 remainPosition = new Vector3(desiredPlayerX, playerRemaining.transform.position.y, posZRemain);

				vrcController.MovePlayersToPositionsDelayIfInMovement(playersRemaning, new Vector3[] { remainPosition }, 0.2f); 
			}
		}

		// The returned info lists only the block players and not the repositioned leftover.
		return new PositionBlockInfo(blockPlayers, startEndPositions);
	}

	/// <summary>
	/// Returns a two-element array: index 0 holds the block toward the supposed target and index 1
	/// the block toward the imitated target, with null where no block of that kind is built. With
	/// no pending swipe, only the supposed block is built.
	/// </summary>
	public PositionBlockInfo[] OnOpponentPlaymakerPlayedBallWithPossibleSwipe(TeamStrikeSelectedInfo vrpInfo)
	{
		if(vrcSwipe)
		{
			ClearSwipe();

			List<bool> blockParameters = GetTeamBlockParametersForSwipeAttack();

			bool successBlockType = blockParameters[0];
			bool failureBlockType = blockParameters[1];
			bool lastPlayerBlock  = blockParameters[2];

			// The three flags are rolled independently, so more than one can be true; success is
			// checked first and wins over failure, and the mixed split runs only when both are
			// false.
			if(successBlockType)
			{
				return new PositionBlockInfo[] { OnOpponentPlaymakerPlayedBall(vrpInfo), null };
			}
			else if (failureBlockType)
			{
				return new PositionBlockInfo[] { null, OnOpponentPlaymakerPlayedBall(vrpInfo, false) };
			}
			else
			{
				return OnOpponentPlaymakerPlayedBallWithSwipe(vrpInfo, lastPlayerBlock);
			}
		}
		else
		{
			return new PositionBlockInfo[] { OnOpponentPlaymakerPlayedBall(vrpInfo), null };
		}
	}

	/// <summary>
	/// Splits the front row between a SUPPOSED block and an IMITATED block. The supposed first
	/// blocker is removed from the list before the imitated one is chosen, so the second index is
	/// taken from the shorter list. With three players and a right-side imitated target, index 2
	/// falls back to 1.
	/// </summary>
	private PositionBlockInfo[] OnOpponentPlaymakerPlayedBallWithSwipe(TeamStrikeSelectedInfo vrpInfo, bool vrpLastPlayerSuccess)
	{
		List<PlayerScript> blockPlayersSuccess = new List<PlayerScript>(PlayerScript.PLAYER_IN_TEAM_COUNT);
		List<PlayerScript> blockPlayersFailure = new List<PlayerScript>(PlayerScript.PLAYER_IN_TEAM_COUNT);

		Vector2 startEndPositionsSuccess = Vector2.zero;
		Vector2 startEndPositionsFailure = Vector2.zero;

		List<PlayerScript> frontPlayers       = vrcController.Pr_CurrentPositionSet.GetFrontPlayers();
		List<PlayerScript> frontPlayersSorted = vrcController.SortPlayersFromLeftToRight(frontPlayers);

		int playerIndexSuccess = GetPlayerIndexFirstToBlock(vrpInfo, frontPlayersSorted, true);
		blockPlayersSuccess.Add(frontPlayersSorted[playerIndexSuccess]);

		frontPlayersSorted.RemoveAt(playerIndexSuccess);

		int playerIndexFailure = GetPlayerIndexFirstToBlock(vrpInfo, frontPlayersSorted, false);
		blockPlayersFailure.Add(frontPlayersSorted[playerIndexFailure]);

		frontPlayersSorted.RemoveAt(playerIndexFailure);

		// The second blocker search runs on what is left after both first blockers are removed,
		// with no player to exclude. With one left, a centred target picks it, and a side target
		// picks it only if it stands on that side.
		PlayerScript playerSecond = FindBestSidePlayer(frontPlayersSorted, null, vrpInfo, vrpLastPlayerSuccess);

		// The second player is offered first to the block named by vrpLastPlayerSuccess and then
		// to the other block. A false target flag routes the check through the imitated
		// reaction-time test.
		if(CanSecondPlayerGoToBlock(playerSecond, vrpInfo, vrpLastPlayerSuccess))
		{
			if(vrpLastPlayerSuccess)
			{
				blockPlayersSuccess.Add(playerSecond);
			}
			else
			{
				blockPlayersFailure.Add(playerSecond);
			}
		}
		else if(CanSecondPlayerGoToBlock(playerSecond, vrpInfo, !vrpLastPlayerSuccess))
		{
			if(vrpLastPlayerSuccess)
			{
				blockPlayersFailure.Add(playerSecond);
			}
			else
			{
				blockPlayersSuccess.Add(playerSecond);
			}
		}

		float desiredXSuccess = vrpInfo.Pr_SupposedTarget.x;
		// Without an imitated target, the failure block mirrors the supposed target across x 0; a
		// supposed x of 3 gives -3.
		float desiredXFailure = vrpInfo.Pr_ImitatedTarget == null ? -vrpInfo.Pr_SupposedTarget.x : vrpInfo.Pr_ImitatedTarget.Value.x;
		
		float desiredDelta = 0.5f;
		desiredXSuccess = UnityEngine.Random.Range(desiredXSuccess - desiredDelta, desiredXSuccess + desiredDelta);
		desiredXFailure = UnityEngine.Random.Range(desiredXFailure - desiredDelta, desiredXFailure + desiredDelta);
		
		startEndPositionsSuccess = CalculateStartEndPositionInBlock(desiredXSuccess, PlayerScript.RANGE_IN_BLOCK_WIDTH, blockPlayersSuccess.Count);
		startEndPositionsFailure = CalculateStartEndPositionInBlock(desiredXFailure, PlayerScript.RANGE_IN_BLOCK_WIDTH, blockPlayersFailure.Count);

		// If both blocks have players and their centres are within 2.5 of each other, they are
		// merged into the success block and the failure block is left empty. Centres at 1.0 and
		// 2.8 differ by 1.8, so they merge. The success x is jittered a second time from its
		// already jittered value.
		if(blockPlayersSuccess.Count > 0 && blockPlayersFailure.Count > 0)
		{
			float centerBlockSuccess = (startEndPositionsSuccess.x + startEndPositionsSuccess.y) / 2.0f;
			float centerBlockFailure = (startEndPositionsFailure.x + startEndPositionsFailure.y) / 2.0f;

			if(Mathf.Abs(centerBlockSuccess - centerBlockFailure) < 2.5f)
			{
				foreach(PlayerScript player in blockPlayersFailure)
				{
					blockPlayersSuccess.Add(player);
				}

				blockPlayersFailure = new List<PlayerScript>(PlayerScript.PLAYER_IN_TEAM_COUNT);

				desiredXSuccess = UnityEngine.Random.Range(desiredXSuccess - desiredDelta, desiredXSuccess + desiredDelta);
				startEndPositionsSuccess = CalculateStartEndPositionInBlock(desiredXSuccess, PlayerScript.RANGE_IN_BLOCK_WIDTH, blockPlayersSuccess.Count);
			}
		}

		Vector3[] blockPositionsSuccess  = new Vector3[blockPlayersSuccess.Count];
		Vector3[] blockPositionsFailure  = new Vector3[blockPlayersFailure.Count];
		
		blockPlayersSuccess              = vrcController.SortPlayersFromLeftToRight(blockPlayersSuccess);
		blockPlayersFailure              = vrcController.SortPlayersFromLeftToRight(blockPlayersFailure);
		
		for(int i = 0; i < blockPlayersSuccess.Count; i++)
		{
			// The tag lets each player carry which target its block answers.
			blockPlayersSuccess[i].Pr_BlockType = En_BlockType.SUPPOSED;

			PlayerScript player = blockPlayersSuccess[i];
			// Players here stand at start + width * i, so the first player is at the span's start
			// and the last one a slot short of its end.
			float posX          = startEndPositionsSuccess.x + PlayerScript.RANGE_IN_BLOCK_WIDTH * i;
			float posZ          = vrcTeam.IsTeamUp ? UnityEngine.Random.Range(0.35f, 0.55f) : UnityEngine.Random.Range(-0.35f, -0.55f);
			
			blockPositionsSuccess[i] = new Vector3(posX, player.transform.position.y, posZ);
		}
		
		vrcController.MovePlayersToPositions(blockPlayersSuccess, blockPositionsSuccess);
		
		for(int i = 0; i < blockPlayersFailure.Count; i++)
		{
			blockPlayersFailure[i].Pr_BlockType = En_BlockType.IMITATED;

			PlayerScript player = blockPlayersFailure[i];
			float posX          = startEndPositionsFailure.x + PlayerScript.RANGE_IN_BLOCK_WIDTH * i;
			float posZ          = vrcTeam.IsTeamUp ? UnityEngine.Random.Range(0.35f, 0.55f) : UnityEngine.Random.Range(-0.35f, -0.55f);
			
			blockPositionsFailure[i] = new Vector3(posX, player.transform.position.y, posZ);
		}
		
		vrcController.MovePlayersToPositions(blockPlayersFailure, blockPositionsFailure);

		// Both entries are always created, and the failure block's list may be empty after a merge
		// or when nobody joined it.
		return new PositionBlockInfo[] { new PositionBlockInfo(blockPlayersSuccess, startEndPositionsSuccess), new PositionBlockInfo(blockPlayersFailure, startEndPositionsFailure) };
	}
	
	/// <summary>
	/// Builds one block toward the supposed target, or toward the imitated target when
	/// vrpSupposedTarget is false, falling back to the supposed x if there is no imitated target.
	/// </summary>
	private PositionBlockInfo OnOpponentPlaymakerPlayedBall(TeamStrikeSelectedInfo vrpInfo, bool vrpSupposedTarget = true)
	{
		List<PlayerScript> blockPlayers = new List<PlayerScript>(PlayerScript.PLAYER_IN_TEAM_COUNT);
		Vector2 startEndPositions       = Vector2.zero;

		List<PlayerScript> frontPlayers       = vrcController.Pr_CurrentPositionSet.GetFrontPlayers();
		List<PlayerScript> frontPlayersSorted = vrcController.SortPlayersFromLeftToRight(frontPlayers);


		int playerIndex = GetPlayerIndexFirstToBlock(vrpInfo, frontPlayersSorted, vrpSupposedTarget);

		blockPlayers.Add(frontPlayersSorted[playerIndex]);

		PlayerScript playerSecondInBlock = FindBestSidePlayer(frontPlayersSorted, blockPlayers[0], vrpInfo, vrpSupposedTarget);

		if(CanSecondPlayerGoToBlock(playerSecondInBlock, vrpInfo, vrpSupposedTarget))
		{
			blockPlayers.Add(playerSecondInBlock);
		}

		// Reduces to: the first blocker is the middle player, or the partner joined, or no partner
		// was found. The third player is skipped only when an edge first blocker had a partner who
		// failed the second-player roll.
		if((playerIndex != 1 && (blockPlayers.Count == 2 || playerSecondInBlock == null)) || playerIndex == 1)
		{
			PlayerScript playerRemaining = GetRemainingPlayer(frontPlayersSorted, blockPlayers[0], playerSecondInBlock);
			if(playerRemaining != null && CanThirdPlayerGoToBlock(playerRemaining, vrpInfo, vrpSupposedTarget))
			{
				blockPlayers.Add(playerRemaining);
			}
		}

		float desiredX    = vrpSupposedTarget ? vrpInfo.Pr_SupposedTarget.x : (vrpInfo.Pr_ImitatedTarget == null ? vrpInfo.Pr_SupposedTarget.x : vrpInfo.Pr_ImitatedTarget.Value.x );
		float desiredDelta = 0.5f;
		desiredX           = UnityEngine.Random.Range(desiredX - desiredDelta, desiredX + desiredDelta);

		startEndPositions = CalculateStartEndPositionInBlock(desiredX, PlayerScript.RANGE_IN_BLOCK_WIDTH, blockPlayers.Count);

		Vector3[] blockPositions  = new Vector3[blockPlayers.Count];

		blockPlayers              = vrcController.SortPlayersFromLeftToRight(blockPlayers);

		for(int i = 0; i < blockPlayers.Count; i++)
		{
			blockPlayers[i].Pr_BlockType = vrpSupposedTarget ? En_BlockType.SUPPOSED : En_BlockType.IMITATED;

			PlayerScript player = blockPlayers[i];
			float posX          = startEndPositions.x + PlayerScript.RANGE_IN_BLOCK_WIDTH * i;
			float posZ          = vrcTeam.IsTeamUp ? UnityEngine.Random.Range(0.35f, 0.55f) : UnityEngine.Random.Range(-0.35f, -0.55f);

			blockPositions[i] = new Vector3(posX, player.transform.position.y, posZ);
		}

		vrcController.MovePlayersToPositions(blockPlayers, blockPositions);

		return new PositionBlockInfo(blockPlayers, startEndPositions);
	}

	/// <summary>
	/// The chance is clamp01(1.02 + (1 - strength) / 3 - 0.05 * distance in x). With strength 0.7
	/// and distance 4 that is 1.02 + 0.1 - 0.2 = 0.92, so the player joins when Random.value is
	/// below 0.92.
	/// </summary>
	private bool CanSecondPlayerGoToBlock(PlayerScript vrpPlayer, TeamStrikeSelectedInfo vrpInfo, bool vrpSupposedTarget = true)
	{
		if(vrpPlayer == null)
		{
			return false;
		}
		
		if(!vrpSupposedTarget)
		{
			return CanPlayerGoToBlockImitated(vrpPlayer, vrpInfo);
		}

		float percentPassStrenght      = vrpInfo.Pr_PercentPassStrength;
		float percentFree_1            = 1.0f - percentPassStrenght;
		percentFree_1           /= 3.0f;
		
		float percentFreeSecond_1      = 1.02f + percentFree_1;
		
		float distancePlayerToTargetX = DistancePlayerToSupposedTargetInX(vrpPlayer, vrpInfo);
		
		float distancePenalty_1        = distancePlayerToTargetX * 0.05f;
		
		// чем больше расстояние от игрока до цели. тем меньше шанс
		float percentFreeCorrected_1   = percentFreeSecond_1 - distancePenalty_1;
		percentFreeCorrected_1         = Mathf.Clamp01(percentFreeCorrected_1);
		
		float percentFreeFinale = UnityEngine.Random.value;
		
		bool canPlayerGoToBlock    = percentFreeFinale < percentFreeCorrected_1;

		return canPlayerGoToBlock;
	}

	/// <summary>
	/// The chance is clamp01(1.40 - strength - 0.1 * distance in x), so it falls off twice as fast
	/// with distance as the second-player chance. With strength 0.6 and distance 3 it is 1.4 - 0.6
	/// - 0.3 = 0.5.
	/// </summary>
	private bool CanThirdPlayerGoToBlock(PlayerScript vrpPlayer, TeamStrikeSelectedInfo vrpInfo, bool vrpSupposedTarget = true)
	{
		if(vrpPlayer == null)
		{
			return false;
		}

		if(!vrpSupposedTarget)
		{
			return CanPlayerGoToBlockImitated(vrpPlayer, vrpInfo);
		}

		float percentPassStrenght      = vrpInfo.Pr_PercentPassStrength;
		percentPassStrenght            = 1.40f - percentPassStrenght;

		float distanceValue = Mathf.Abs(DistancePlayerToSupposedTargetInX(vrpPlayer, vrpInfo));
		float distanceValueTransofm = distanceValue * 0.1f;

		float finale = percentPassStrenght - distanceValueTransofm;
		finale = Mathf.Clamp01(finale);

		float percentFreeFinale = UnityEngine.Random.value;

		bool canPlayerGoToBlock    = percentFreeFinale < finale;

		return canPlayerGoToBlock;
	}

	/// <summary>
	/// A player reacts to a fake only if the time to cover the x distance at BLOCK movement speed
	/// is below Pr_ImitatedTime. A distance of 2 at speed 4 takes 0.5, so an imitated time of 0.6
	/// passes. A time of -1 or a missing target means no reaction.
	/// </summary>
	private bool CanPlayerGoToBlockImitated(PlayerScript vrpPlayer, TeamStrikeSelectedInfo vrpInfo)
	{
		if(vrpInfo.Pr_ImitatedTime != -1)
		{
			if(vrpInfo.Pr_ImitatedTarget != null)
			{
				float distanceValue = DistancePlayerToImitatedTargetInX(vrpPlayer, vrpInfo);

				float imitatedTime   = vrpInfo.Pr_ImitatedTime;

				float playerSpeed = vrpPlayer.Pr_Movement.GetPlayerMovementSpeedDependOfType(En_PlayerMovementType.BLOCK);
				float percentCanReact = distanceValue / (playerSpeed);

				bool playerCanReact = percentCanReact < imitatedTime;

				return playerCanReact;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Copies the player's y and z onto the target so Vector3.Distance measures only the x gap. It
	/// returns float.MaxValue when no imitated target exists.
	/// </summary>
	private float DistancePlayerToImitatedTargetInX(PlayerScript vrpPlayer, TeamStrikeSelectedInfo vrpInfo)
	{
		if(vrpInfo.Pr_ImitatedTarget != null)
		{
			Vector3 imitatedTarget = vrpInfo.Pr_ImitatedTarget.Value;
			imitatedTarget.z = vrpPlayer.transform.position.z;
			imitatedTarget.y = vrpPlayer.transform.position.y;
			
			return Vector3.Distance(vrpPlayer.transform.position, imitatedTarget);
		}

		return float.MaxValue;
	}

	/// <summary>
	/// Same x-only distance as above, measured to the supposed target, which is always present.
	/// </summary>
	private float DistancePlayerToSupposedTargetInX(PlayerScript vrpPlayer, TeamStrikeSelectedInfo vrpInfo)
	{
		Vector3 supposedTarget = vrpInfo.Pr_SupposedTarget;
		supposedTarget.z = vrpPlayer.transform.position.z;
		supposedTarget.y = vrpPlayer.transform.position.y;

		return Vector3.Distance(vrpPlayer.transform.position, supposedTarget);
	}

	/// <summary>
	/// Returns (start, end) of a span count * range wide, centred on the desired x. For three
	/// players of range r, the span is x - 1.5r to x + 1.5r. Past the left limit the start moves to
	/// just inside it, with a random 0–0.5 margin plus r/2. Past the right limit the end is set to
	/// the limit minus a random 0–0.5 margin, because the two r/2 terms cancel, and the start is
	/// shifted to keep the width. The right check runs last, so it decides when both apply.
	/// </summary>
	private Vector2 CalculateStartEndPositionInBlock(float vrpDesiredPositionX, float vrpPlayerRange, int vrpPlayersCount)
	{
		float endPositionX = 0.0f;
		float startPositionX = 0.0f;

		float startToEndDistance = vrpPlayersCount * vrpPlayerRange;

		startPositionX = vrpDesiredPositionX - (startToEndDistance / 2.0f);

		if(startPositionX < -MatchConstants.BLOCK_MAX_X_VALUE)
		{
			startPositionX = -MatchConstants.BLOCK_MAX_X_VALUE + UnityEngine.Random.Range(0.0f, 0.5f) + vrpPlayerRange / 2.0f;
		}

		endPositionX = startPositionX + startToEndDistance;

		if(endPositionX > MatchConstants.BLOCK_MAX_X_VALUE)
		{
			endPositionX = MatchConstants.BLOCK_MAX_X_VALUE - UnityEngine.Random.Range(0.0f, 0.5f) - vrpPlayerRange / 2.0f + vrpPlayerRange / 2.0f;
			startPositionX = endPositionX - startToEndDistance;
		}

		return new Vector2(startPositionX, endPositionX);
	}

	/// <summary>
	/// Returns the first player in list order that is not null, not excluded and not a libero, or
	/// null. Callers pass a left-to-right list, so this is the leftmost eligible player.
	/// </summary>
	private PlayerScript GetRemainingPlayer(List<PlayerScript> vrpPlayers, PlayerScript vrpExludeFirst, PlayerScript vrpExcludeSecond)
	{
		foreach(PlayerScript player in vrpPlayers)
		{
			if(player == null || player == vrpExludeFirst || player == vrpExcludeSecond)
			{
				continue;
			}
			if(vrcTeam.IsLibero(player))
			{
				continue;
			}

			return player;
		}

		return null;
	}

	/// <summary>
	/// Resolves which target to use, supposed or imitated with a supposed fallback, and delegates
	/// to the position overload.
	/// </summary>
	private PlayerScript FindBestSidePlayer(List<PlayerScript> vrpPlayers, PlayerScript vrpPlayerCurrentlyInBlock, TeamStrikeSelectedInfo vrpInfo, bool vrpSupposedTarget = true)
	{
		Vector3 position = vrpSupposedTarget ? vrpInfo.Pr_SupposedTarget : (vrpInfo.Pr_ImitatedTarget == null ? vrpInfo.Pr_SupposedTarget : vrpInfo.Pr_ImitatedTarget.Value);

		return FindBestSidePlayer(vrpPlayers, vrpPlayerCurrentlyInBlock, position);
	}
	
	private PlayerScript FindBestSidePlayer(List<PlayerScript> vrpPlayers, PlayerScript vrpPlayerCurrentlyInBlock, Vector3 vrpPosition)
	{
		// Works on a copy so the caller's list keeps the current blocker.
		List<PlayerScript> players = new List<PlayerScript>(vrpPlayers);

		if(vrpPlayerCurrentlyInBlock != null)
		{
			players.Remove(vrpPlayerCurrentlyInBlock);
		}

		// A centred target picks one of the first two remaining players at random, or the only
		// one when just one remains.
		if(Mathf.Approximately(vrpPosition.x, 0.0f))
		{
			return players[UnityEngine.Random.Range(0, Mathf.Min(2, players.Count))];
		}

		// For a target on the right, two candidates give the right one, index 1 in the sorted
		// list; otherwise the single first candidate is taken only if it already stands at x > 0.
		// The left side mirrors this, and null means nobody suits that side.
		if(vrpPosition.x > 0.0f)
		{
			if(players.Count == 2)
			{
				return players[1];
			}
			else
			{
				Vector3 pos = players[0].transform.position;

				if(pos.x > 0.0f)
				{
					return players[0];
				}
			}
		}
		else
		{
			if(players.Count == 2)
			{
				return players[0];
			}
			else
			{
				if(players[0].transform.position.x < 0.0f)
				{
					return players[0];
				}
			}
		}

		return null;
	}

	private int GetPlayerIndexFirstToBlock(TeamStrikeSelectedInfo vrpInfo, List<PlayerScript> vrpPlayers, bool vrpSupposedTarget = true)
	{
		Vector3 position = vrpSupposedTarget ? vrpInfo.Pr_SupposedTarget : (vrpInfo.Pr_ImitatedTarget == null ? vrpInfo.Pr_SupposedTarget : vrpInfo.Pr_ImitatedTarget.Value);

		return GetPlayerIndexFirstToBlock(position, vrpPlayers);
	}

	/// <summary>
	/// Maps the target x to a slot in a left-to-right list: |x| &lt; 1.5 gives the middle (1), x
	/// &lt; -1.5 gives the left (0), and anything else gives the right (2). Indices past the list's
	/// end step back one.
	/// </summary>
	private int GetPlayerIndexFirstToBlock(Vector3 vrpPos, List<PlayerScript> vrpPlayers)
	{
		int playerIndex = 0;

		if(Mathf.Abs(vrpPos.x) < 1.5f)
		{
			playerIndex = 1;

			if(playerIndex >= vrpPlayers.Count)
			{
				playerIndex = 0;
			}
		}
		else if(vrpPos.x < -1.5f)
		{
			playerIndex = 0;
		}
		else
		{
			playerIndex = 2;

			if(playerIndex >= vrpPlayers.Count)
			{
				playerIndex = 1;
			}
		}

		return playerIndex;
	}

	/// <summary>
	/// Rolls three independent flags in the order success, failure, mixed. Each passes with
	/// probability base + (block stars - 1) * star factor for the current difficulty, so one star
	/// adds no bonus and three stars add twice the factor.
	/// </summary>
	public List<bool> GetTeamBlockParametersForSwipeAttack()
	{
		GameRulesMatchDifficultyValues difficulty = vrcTeam.Pr_GameRules.Pr_RulesMatchDifficulty.GetValuesForCurrentDifficulty();

		int STAR_BLOCK = vrcTeam.Pr_TeamStrengthValues.Pr_StrengthInfo.Pr_Block;

		float starSuccess = ((float)STAR_BLOCK - 1.0f) * difficulty.STAR_BLOCK_SWIPE_ATTACK_SETUP_SUCCESS;
		float starFailure = ((float)STAR_BLOCK - 1.0f) * difficulty.STAR_BLOCK_SWIPE_ATTACK_SETUP_FAILURE;
		float starMixed   = ((float)STAR_BLOCK - 1.0f) * difficulty.STAR_BLOCK_SWIPE_ATTACK_SETUP_MIXED;

		bool successBlockType = UnityEngine.Random.Range(0.0f, 1.0f) <= difficulty.BLOCK_SWIPE_ATTACK_SETUP_SUCCESS + starSuccess;
		bool failureBlockType = UnityEngine.Random.Range(0.0f, 1.0f) <= difficulty.BLOCK_SWIPE_ATTACK_SETUP_FAILURE + starFailure;
		bool mixedBlockType   = UnityEngine.Random.Range(0.0f, 1.0f) <= difficulty.BLOCK_SWIPE_ATTACK_SETUP_MIXED + starMixed;

		List<bool> parameters = new List<bool>();
		parameters.Add(successBlockType);
		parameters.Add(failureBlockType);
		parameters.Add(mixedBlockType);

		return parameters;
	}
}

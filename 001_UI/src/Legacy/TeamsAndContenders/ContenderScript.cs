/*
 * Binds one on-court player to its team and saved info, and hands that binding to its per-action
 * components. InitFromTeam stores the team, team id and ContenderInfo, sets the name label, and
 * runs InitComponents so each sub-component gets this instance. It then registers the player in
 * ContendersCache under the (team id, contender id) pair that network touch data uses to find it.
 * Until then Update returns at once; afterwards it copies the position into ContenderInfo each
 * frame and toggles a setter's second-ball glow. One shared timestamp enforces a short cooldown
 * between actions.
 */
using Core;
using Core.Attributes;
using Core.Collections;
using Match.InGameEvents;
using Multi;
using Saveable;
using TeamsAndContenders.Single;
using Touches;
using UnityEngine;

namespace Legacy.TeamsAndContenders
{
	public class ContenderScript : ContenderGlobalZone
	{
		public TeamScript TeamScript { get; private set; }
		public int TeamId { get; private set; }

		[SerializeField]
		public bool IsMultiplayer;

		public GameSaveContenderInfo ContenderInfo { get; set; }
		/// <summary>
		/// The result follows the injected multiplayer cache: it is true when this contender's team
		/// id equals the team the cache records as chosen.
		/// </summary>
		public bool IsOurContender => _multiplayerMatchCache.ChosenTeamId == TeamId;

		/// <summary>
		/// X is the team id and Y the contender id, the same pair used as the ContendersCache key;
		/// reading it before ContenderInfo is set throws.
		/// </summary>
		public VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int GetTeamClientIds => new (TeamId, ContenderInfo.Id);
		
		public bool IsTheSame(VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int teamContenderIds)
		{
			var ours = GetTeamClientIds;
			return ours.X == teamContenderIds.X && ours.Y == teamContenderIds.Y;
		}

		public const float RANGE_IN_BLOCK_WIDTH = 1.0f;
		public const float CONTENDER_MAX_HEIGHT_RANGE = 2.2f;
		private const float TIME_NEEDED_BEFORE_NEXT_ACTION = 0.5f;

		[SerializeField] public ContenderColliderArea CollidersArea;

		[SerializeField]
		public ContenderColliderActions
			ContenderColliderActions;

		[SerializeField] public ContenderCostume Costume;
		[SerializeField] public ContenderMovement Movement;
		[SerializeField] public ContenderAnimation Animation;
		[SerializeField] public ContenderSkeleton Skeleton;
		[SerializeField] public ContenderArrowDrawer ContenderArrowDrawer;
		[SerializeField] public ContenderActionBlock ActionBlock;
		[SerializeField] public ContenderActionPassDown ActionPassDown;
		[SerializeField] public ContenderActionPass ActionPass;
		[SerializeField] public ContenderStrength Strength;
		[SerializeField] public ContenderMotivationAnimation MotivationAnimation;
		[SerializeField] public ContenderActionStrike Strike;
		[SerializeField] public ContenderActionStrikeUp ActionStrikeUp;

		[SerializeField]
		public ContenderActionServe Serve;

		[SerializeField] public ContenderTextUI TextUi;
		[SerializeField] public ContenderStatistics Stats;
		[SerializeField] public PlayerTouchBlockHelper BlockHelper;
		public BlockType BlockType;

		[SerializeField] public GameObject GlowArea;

		[SerializeField] private GameObject _glowAreaStrikeSecond;

		private float _lastActionTime = 0.0f;

		[CoreInject]
		private MultiplayerMatchCache _multiplayerMatchCache;

		/// <summary>
		/// BlockHelper is optional and skipped when unassigned. ContenderColliderActions is
		/// initialized in Start instead.
		/// </summary>
		public void InitComponents()
		{
			BlockHelper?.Init(this);
			Serve.Init(this);
			Stats.Init(this);
			ActionPassDown.Init(this);
			ActionPass.Init(this);
			ActionBlock.Init(this);
			Movement.Init(this);
			ContenderArrowDrawer.Init(this);
			Strike.Init(this);
			Costume.Init(this);
			Strength.Init(this);
			ActionStrikeUp.Init(this);
		}

		void Start()
		{
			ContenderColliderActions.Init(this);
		}

		private void Update()
		{
			if (ContenderInfo == null)
				return;
			
			ContenderInfo.CurrentPosition = transform.position;

			// The glow is on only while the pass controller exists, has picked this contender's id
			// for the action and allows a second-ball strike. It is switched off on every other
			// frame. Only the contender id is compared, not the team.
			if (ContenderInfo.Info.Position == ContenderPositionName.SETTER)
			{
				var match = TeamScript.GamePlayController.Pass;
				if (match != null
				    && match.ContenderIdForAction == ContenderInfo.Id
				    && match.CanStrikeFromSecondBall(this.TeamScript.GamePlayController, true))
				{
					_glowAreaStrikeSecond.SetActive(true);
				}
				else
				{
					_glowAreaStrikeSecond.SetActive(false);
				}
			}
		}

		public void InitFromTeam(TeamScript team, GameSaveContenderInfo contenderInfo)
		{
			TeamScript = team;
			TeamId = team.TeamId;
			ContenderInfo = contenderInfo;
			TextUi.SetText(ContenderInfo.Info.Name);
			
			InitComponents();
			// This must run after ContenderInfo is assigned, because its id forms the key.
			ContendersCache.Contenders.AddIfNotExists(new VolleyballChampionshipsMultiCommonTypes.SerializableVector2Int(TeamId, ContenderInfo.Id),this);
		}

		public float GetPlayerMaxHeightRange()
		{
			return CONTENDER_MAX_HEIGHT_RANGE;
		}

		public void UpdateTimeLastAction()
		{
			_lastActionTime = Time.time;
		}

		/// <summary>
		/// Example: after UpdateTimeLastAction at Time.time 10.0, this stays false until the clock
		/// exceeds 10.5. With no recorded action the stamp is 0, so actions open once the clock
		/// passes 0.5.
		/// </summary>
		public bool CanPlayerUseNextAction()
		{
			float timeToCompare = _lastActionTime + TIME_NEEDED_BEFORE_NEXT_ACTION;
			return Time.time > timeToCompare;
		}

		public float GetLeftTimeToUseNextAction()
		{
			// Example: with the last action at 10.0 and the clock at 10.2, this gives 0.3. Past
			// 10.5 the raw value goes negative and is clamped to 0.
			var left = TIME_NEEDED_BEFORE_NEXT_ACTION - (Time.time - _lastActionTime);
			return Mathf.Max(0f, left);
		}

		protected override void OnGlobalZoneChanged()
		{
			CollidersArea.SetGlobalZone(GlobalZone);
			Movement.SetGlobalZone(GlobalZone);
		}

		public override string ToString()
		{
			return $" Player {TextUi.TextComponent.text} @POS {transform.position}";
		}
	}
}

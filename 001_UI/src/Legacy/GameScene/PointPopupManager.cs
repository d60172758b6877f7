/*
 * Shows a popup after each point with the scoring team's flag, its name and a title for the
 * referee's decision. The resting position and height of the popup are read once the canvas has
 * been scaled, and no popup appears before CanvasScaledEvent. A point slides the panel out and,
 * 2.2 seconds later, back by tweening the LabelY property. When a challenge is taken the popup
 * hides and listens once for TeamScoredPointUpdateEvent to show the revised result.
 */
using System;
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using Core.Reflection;
using Localization;
using Match.InGameEvents;
using Resources;
using Resources.ResourcesManagement;
using Rules;
using Saveable;
using UI;
using UnityEngine;
using UnityEngine.UI;


namespace Legacy.GameScene
{
	public class PointPopupManager : CoreBehaviour
	{
		[SerializeField] private GameObject _popupObject;
		[SerializeField] private Text _scoreText;
		[SerializeField] private Image _scoreTeamFlag;
		[SerializeField] private Text _titleBar;
		[SerializeField] private RectTransform _popupRectangle;
		[SerializeField] private ItemEnlarger _itemEnlarger;

		[CoreInject] private Rules.GameRulesJudge _judge;
		[CoreInject] private GameTranslator _translator;
		[CoreInject] private GameRules _gameRules;
		[CoreInject] private AssetBundleManager _assetBundleManager;

		private const int OUTLINE_Y = 15;
		float _labelY;
		private float _scaleY;
		private float _scaleX;
		private float _rectHeight;
		private float _baseYPosition;

		[Dispose] private SmartAsset<Sprite> _flagHolder;
		
		/// <summary>
		/// The tween animates this property by its name "LabelY", so renaming it breaks the
		/// animation. The setter moves the panel to the given local y.
		/// </summary>
		public float LabelY
		{
			get => _labelY;
			set
			{
				_labelY = value;
				Vector3 newPos = _popupRectangle.transform.localPosition;
				newPos.y = _labelY;
				_popupRectangle.transform.localPosition = newPos;
			}
		}

		void Start()
		{
			_itemEnlarger.EnlargeIfPossible();
		}

		[CoreRegisterEventHandler(typeof(TeamScoredPointEvent))]
		void OnTeamScoredPointEvent(object sender, EventArgs arg)
		{
			TeamScoredPointEvent gameEvent = arg as TeamScoredPointEvent;
			ShowPointPopup(gameEvent.GameRulesPoints.PointsInfo.LastScoredPointTeamId, gameEvent.GameRulesPoints);
		}

		[CoreRegisterEventHandler(typeof(TeamTookChallengeEvent))]
		void OnTeamTookChallengeEvent(object sender, EventArgs arg)
		{
			// This subscription is one-shot: OnTeamScoredPointUpdateEvent removes itself after
			// showing the popup.
			CoreGameEventsManager.Subscribe<TeamScoredPointUpdateEvent>(OnTeamScoredPointUpdateEvent);
			HidePointPopup();
		}

		[CoreRegisterEventHandler(typeof(ItemEnlargedEvent))]
		void OnItemEnlargedEvent(object sender, EventArgs arg)
		{
			// Unsubscribes itself so that the base values are captured only once from this event.
			CoreGameEventsManager.Unsubscribe<ItemEnlargedEvent>(OnItemEnlargedEvent);
			SetBaseValues();
		}

		private bool _canvasScaled;
		[CoreRegisterEventHandler(typeof(CanvasScaledEvent))]
		void OnCanvasScaledEvent(object sender, EventArgs arg)
		{
			_canvasScaled = true;
			CoreGameEventsManager.Unsubscribe<CanvasScaledEvent>(OnCanvasScaledEvent);
			SetBaseValues();
		}

		void OnTeamScoredPointUpdateEvent(object sender, EventArgs arg)
		{
			TeamScoredPointUpdateEvent gameEvent = arg as TeamScoredPointUpdateEvent;
			ShowPointPopup(gameEvent.Points.PointsInfo.LastScoredPointTeamId, gameEvent.Points);
			CoreGameEventsManager.Unsubscribe<TeamScoredPointUpdateEvent>(OnTeamScoredPointUpdateEvent);
		}

		void SetDefault()
		{
			LabelY = _baseYPosition;
		}

		void SetBaseValues()
		{
			// These values set the tween targets: with a base of 0 and a height of 120, the popup
			// slides to 0 − 120 − 15 = −135 and back to 0.
			_rectHeight = _popupRectangle.rect.height;
			_baseYPosition = _popupRectangle.transform.localPosition.y;
			SetDefault();
		}

		void SetTeamFlag(string flagFileName)
		{
			StartCoroutine(_assetBundleManager.GetAssetFromBundleAsync("flags", flagFileName, (SmartAsset<Sprite> flag) =>
			{
				// Disposes the previously held flag before replacing it, so only one flag asset
				// stays loaded.
				_flagHolder?.Dispose();
				_flagHolder = flag;
				_scoreTeamFlag.sprite = _flagHolder.Value;
			}));
		}

		#region Point popup
		void ShowPointPopup(int lastScoredTeamId, Rules.GameRulesPoints vrpGameRulesPoints)
		{
			// Before the canvas is scaled the base position and height are not known yet, so no
			// popup is shown.
			if (!_canvasScaled)
				return;

			// Snaps back to the resting position before the new slide starts.
			SetDefault();
			_popupObject.SetActive(true);
			TeamInfo teamInfo = _gameRules.GetTeam(lastScoredTeamId).TeamInfo.Team;
			string fixedName = "";
			SetTeamFlag(teamInfo.FlagFileName);
			bool isEng = LanguagesManager.CurrentLanguage == GameLanguage.ENG;
			// Uses the English team name only when the language is ENG, and the Polish name
			// otherwise, in upper case.
			fixedName = isEng ? teamInfo.EnglishName.ToUpper() : teamInfo.PolishName.ToUpper();

			// English puts the translated "POINT" first and passes the name as a second argument,
			// while other languages put the name before the translated word.
			if (isEng)
				_scoreText.text = _translator.Translate("POINT", " " + fixedName);
			else
				_scoreText.text = fixedName + " " + _translator.Translate("POINT");

			// ChallengeTaken is passed along with the last decision, so a challenged point can get
			// a different title.
			string judgeKey = GetTextKeyByDecision(_judge.JudgeInfo.LastJudgeDecision, vrpGameRulesPoints.PointsInfo.ChallengeTaken);
			_titleBar.text = _translator.Translate(judgeKey).ToUpper();

			//back animation by y
			GoTween popupIn = new GoTween(this, .5f, new GoTweenConfig()
																	.floatProp("LabelY", _baseYPosition - _rectHeight - OUTLINE_Y)
																	.setEaseType(GoEaseType.CircOut));

			GoTween popupOut = new GoTween(this, .3f, new GoTweenConfig()
																	.floatProp("LabelY", _baseYPosition)
																	.setEaseType(GoEaseType.BackIn)
																	.onComplete(tween => {

																	}));

			// The slide-in starts at 0 and takes 0.5s, and the slide-out starts at 2.2s and takes
			// 0.3s, so the panel is back at 2.5s while its object stays active.
			GoTweenFlow goTweenFlow = new GoTweenFlow();
			goTweenFlow.insert(0, popupIn);
			goTweenFlow.insert(2.2f, popupOut);

			goTweenFlow.play();
		}

		public void HidePointPopup()
		{
			_popupObject.SetActive(false);
		}

		/// <summary>
		/// Maps each known decision to a translation key of the same name, and any other decision
		/// to JUDGE_DECISION_ERROR.
		/// </summary>
		string GetTextKeyByDecision(GameRulesJudgeEntry lastJudgeDecision, bool useAfterChallenge)
		{
			switch (GameRulesJudge.GetJudgeDecision(lastJudgeDecision, useAfterChallenge))
			{
				case JudgeDecisionPointType.JUDGE_DECISION_ANTENNA:
					return "JUDGE_DECISION_ANTENNA";

				case JudgeDecisionPointType.JUDGE_DECISION_BLOCK_ANTENNA:
					return "JUDGE_DECISION_BLOCK_ANTENNA";

				case JudgeDecisionPointType.JUDGE_DECISION_BLOCK_FIELD:
					return "JUDGE_DECISION_BLOCK_FIELD";

				case JudgeDecisionPointType.JUDGE_DECISION_BLOCK_OUT:
					return "JUDGE_DECISION_BLOCK_OUT";

				case JudgeDecisionPointType.JUDGE_DECISION_FIELD:
					return "JUDGE_DECISION_FIELD";

				case JudgeDecisionPointType.JUDGE_DECISION_OUT:
					return "JUDGE_DECISION_OUT";

				default:
					return "JUDGE_DECISION_ERROR";
			}
		}
		#endregion Point popup
	}
}

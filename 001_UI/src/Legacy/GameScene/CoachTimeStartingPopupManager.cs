/*
 * Slides a banner with a team's flag and name in and out whenever a TeamTrainerTimeStartedEvent
 * arrives. The resting position and height are captured on Start and again on the first
 * CanvasScaledEvent and ItemEnlargedEvent, each handler unsubscribing itself after one run.
 * Banners are ignored until the canvas-scaled event has arrived, and the animation moves the rect
 * through the LabelY property.
 */
using Core;
using Core.Attributes;
using UI;
using Resources.ResourcesManagement;
using UnityEngine;
using UnityEngine.UI;
using Legacy.TeamsAndContenders;

namespace Legacy.GameScene
{
    public class CoachTimeStartingPopupManager : CoreBehaviour
    {
        /// <summary>
        /// Extra gap added below the rect height when sliding in.
        /// </summary>
        private const int OUTLINE_Y = 15;
        
        [SerializeField]
        private GameObject _popupObject;

        [SerializeField]
        private Text _content;

        [SerializeField]
        private Image _teamFlag;

        [SerializeField]
        private Text _title;

        [SerializeField]
        private RectTransform _rectTransform;

        [SerializeField]
        private ItemEnlarger _itemEnlarger;
        
        [CoreInject]
        private AssetBundleManager _assetBundleManager;

        [Core.Reflection.Dispose]
        private Resources.SmartAsset<Sprite> _flagHolder;

        private float _labelY;
        
        private float _scaleY;

        private float _scaleX;

        private float _rectHeight;

        private float _baseYPos;

        /// <summary>
        /// Set by the first CanvasScaledEvent; until then ShowTrainerTimePopup returns without
        /// showing anything.
        /// </summary>
        private bool _canvasScaled;
        
        /// <summary>
        /// Writes only the local y of the rect, leaving x and z unchanged; tweens set this property
        /// by its name string.
        /// </summary>
        public float LabelY {
            get { return _labelY; }
            set {
                _labelY = value;
                Vector3 position = _rectTransform.transform.localPosition;
                position.y = _labelY;
                _rectTransform.transform.localPosition = position;
            }
        }

        private void Start()
        {
            SetBaseValue();
            _itemEnlarger.EnlargeIfPossible();
        }

        [Core.Attributes.CoreRegisterEventHandler(typeof(CanvasScaledEvent))]
        private void OnCanvasScaledEvent(object sender, System.EventArgs arg)
        {
            _canvasScaled = true;
            Core.InternalCommunication.CoreGameEventsManager.Unsubscribe<UI.CanvasScaledEvent>(OnCanvasScaledEvent);
            SetBaseValue();
        }

        [Core.Attributes.CoreRegisterEventHandler(typeof(ItemEnlargedEvent))]
        private void OnItemEnlargedEvent(object sender, System.EventArgs arg)
        {
            Core.InternalCommunication.CoreGameEventsManager.Unsubscribe<UI.ItemEnlargedEvent>(OnItemEnlargedEvent);
            SetBaseValue();
        }

        /// <summary>
        /// Records the rect height and resting y after layout changes, then snaps the banner back
        /// to that y.
        /// </summary>
        private void SetBaseValue()
        {
            _rectHeight = _rectTransform.rect.height;
            _baseYPos = _rectTransform.transform.localPosition.y;
            this.SetDefault();
        }

        [Core.Attributes.CoreRegisterEventHandler(typeof(Match.InGameEvents.TeamTrainerTimeStartedEvent))]
        private void OnTeamTrainerTimeStarted(object sender, System.EventArgs arg)
        {
            var desc = (arg as Match.InGameEvents.TeamTrainerTimeStartedEvent);
            ShowTrainerTimePopup(desc.Team);
        }

        private void SetDefault()
        {
             LabelY = _baseYPos;
        }

        private void ShowTrainerTimePopup(TeamScript teamTrainerTime)
        {
            // Skipped entirely before the canvas is scaled, since the base position may not be
            // final.
            if(!_canvasScaled) return;
            
            var teamInfo = teamTrainerTime.TeamInfo.Team;
            SetDefault();
            _popupObject.SetActive(true);
            LoadTeamFlag(teamInfo.FlagFileName);
            // Polish name when the language is PL, English name otherwise.
            _content.text = (Localization.LanguagesManager.CurrentLanguage == Localization.GameLanguage.PL)
                ? teamInfo.PolishName.ToUpper()
                : teamInfo.EnglishName.ToUpper();

            // Slides down by height plus 15 in 0.5 s: with base y 0 and height 120 the target is
            // -135.
            var tweenIn = new GoTween(this, 0.5f, new GoTweenConfig().floatProp("LabelY", _baseYPos - _rectHeight - OUTLINE_Y).setEaseType(GoEaseType.SineIn));
            var tweenOut = new GoTween(this, 0.3f, new GoTweenConfig().floatProp("LabelY", _baseYPos).setEaseType(GoEaseType.SineOut).onComplete((tween) =>
            {
                _popupObject.SetActive(false);
            }));

            // Slide-in starts at once and slide-out at 2.2 s, so the banner rests about 1.7 s,
            // then hides when back at base.
            var flow = new GoTweenFlow()
                .insert(0, tweenIn)
                .insert(2.2f, tweenOut);
            flow.play();
        }

        private void LoadTeamFlag(string flagName)
        {
            StartCoroutine(_assetBundleManager.GetAssetFromBundleAsync<Sprite>("flags",flagName,
                (flag) =>
                {
                    _flagHolder?.Dispose();
                    _flagHolder = flag;
                    _teamFlag.sprite = flag.Value;
                }));
        }

        public void HidePointPopup()
        {
            _popupObject.SetActive(false);
        }
    }
}

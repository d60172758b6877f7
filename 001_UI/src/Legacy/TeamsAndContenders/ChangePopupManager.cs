/*
 * Shows a top-bar banner that announces a substitution, either a single one (names of the
 * contenders coming in and going out) or a multiple one. It reacts to ShowSingleChangeEvent and
 * ShowMultipleChangeEvent: it fills the texts, switches the matching panel on and slides the popup
 * down and back up. The slide drives the LabelY property, whose setter moves the popup. The base
 * position and height are captured in Start and captured again after a canvas-scale or
 * item-enlarge event; each of those is handled once and then unsubscribed. No slide runs until a
 * CanvasScaledEvent has arrived.
 */
using Core;
using Core.Attributes;
using Core.InternalCommunication;
using UI;
using EventArgs = System.EventArgs;
using UnityEngine;
using UnityEngine.UI;
using Development.Logging;

namespace Legacy.TeamsAndContenders {

    public class ChangePopupManager : CoreBehaviour {

        /// <summary>
        /// Extra drop beyond the popup's height. With base y 0 and a height of 100, the slide
        /// target is 0 - 100 - 15 = -115.
        /// </summary>
        private const int  OUTLINE_Y = 15;

        [SerializeField]
        private GameObject _singleChangePanel;

        [SerializeField]
        private GameObject _multiChangePanel;

        [SerializeField]
        private GameObject _popupObject;

        [SerializeField]
        private RectTransform _popupRect;

        [SerializeField]
        private ItemEnlarger _itemEnlarger;

        [SerializeField]
        private Text _tobBarTitle;

        [SerializeField]
        private Text _contenderInName;

        [SerializeField]
        private Text _contenderOutName;

        [SerializeField]
        private Text _multipleChangeText;

        [CoreInject]
        private GameTranslator _gameTranslator;

        private float _labelY;

        /// <summary>
        /// The tweens reach this property by the string "LabelY", so renaming it means changing
        /// those strings too. Every set writes the value straight into the popup's local y.
        /// </summary>
        public float LabelY {
            get
            {
                return _labelY;
            }
            set
            {
                _labelY = value;
                var pos = _popupRect.transform.localPosition;
                pos.y = _labelY;
                _popupRect.transform.localPosition = pos;
            }
        }

        /// <summary>
        /// Popup height and resting y, recorded by SetBaseValues and used as the slide distance and
        /// the return point.
        /// </summary>
        private float _rectHeight;
        private float _baseYPosition;
        /// <summary>
        /// Stays false until the first CanvasScaledEvent, and gates StartAnimationPopup.
        /// </summary>
        private bool _canvasScaled;

        /// <summary>
        /// Cached translation of "CHANGE"; both titles append the team name to it.
        /// </summary>
        private string _singleTitleText;

        private void Start()
        {
            SetBaseValues();
            _singleTitleText = _gameTranslator.Translate("CHANGE");
            _tobBarTitle.text = _singleTitleText;
            _multipleChangeText.text = _gameTranslator.Translate("MULTIPLE_CHANGE");
            // When an ItemEnlargedEvent arrives, OnItemEnlargedEvent recaptures the popup's height
            // and position.
            _itemEnlarger.EnlargeIfPossible();
        }

        [CoreRegisterEventHandler(typeof(CanvasScaledEvent))]
        void OnCanvasScaledEvent(object sender, EventArgs arg)
        {
            // The handler unsubscribes itself, so only the first canvas-scale event re-measures
            // the popup and enables the animation.
            CoreGameEventsManager.Unsubscribe<CanvasScaledEvent>(OnCanvasScaledEvent);
            _canvasScaled = true;
            SetBaseValues();
        }

        [CoreRegisterEventHandler(typeof(ItemEnlargedEvent))]
        void OnItemEnlargedEvent(object sender, EventArgs arg)
        {
            CoreGameEventsManager.Unsubscribe<ItemEnlargedEvent>(OnItemEnlargedEvent);
            SetBaseValues();
        }

        [CoreRegisterEventHandler(typeof(ShowSingleChangeEvent))]
        void OnShowSingleChangeEvent(object sender, EventArgs arg)
        {
            // This handler is registered only for ShowSingleChangeEvent, so arg is expected to be
            // one.
            ShowSingleChangeEvent showSingleChange = arg as ShowSingleChangeEvent;
            ShowSingleChange(showSingleChange.ContenderInName, showSingleChange.ContenderOutName, showSingleChange.TeamName);
        }

        [CoreRegisterEventHandler(typeof(ShowMultipleChangeEvent))]
        void OnShowMultipleChangeEvent(object sender, EventArgs arg)
        {
            ShowMultipleChangeEvent showMultipleChange = arg as ShowMultipleChangeEvent;
            ShowMultipleChange(showMultipleChange.TeamName);
        }

        private void SetBaseValues()
        {
            // The current height and local y become the new base, and LabelY is snapped to that
            // base.
            _rectHeight = _popupRect.rect.height;
            _baseYPosition = _popupRect.transform.localPosition.y;
            LabelY = _baseYPosition;
        }

        void ShowSingleChange(string contenderInName, string contenderOutName,string teamName)
        {
            CoreLogger.Log(this, "SHOW SINGLE CHANGE ",LogLevel.Error);
            _contenderInName.text = contenderInName;
            _contenderOutName.text = contenderOutName;
            gameObject.SetActive(true);
            _popupObject.SetActive(true);
            _singleChangePanel.SetActive(true);
            _multiChangePanel.SetActive(false);
            
            // teamName is upper-cased with no empty check here, so the single-change path needs a
            // non-null team name.
            _tobBarTitle.text = _singleTitleText + " - " + teamName.ToUpper();
            StartAnimationPopup();
        }

        /// <summary>
        /// The empty default makes the title fall back to the bare translated "CHANGE".
        /// </summary>
        void ShowMultipleChange(string teamName = "")
        {
            gameObject.SetActive(true);
            _popupObject.SetActive(true);
            _singleChangePanel.SetActive(false);
            _multiChangePanel.SetActive(true);

            if(!string.IsNullOrEmpty(teamName)){
                _tobBarTitle.text = _singleTitleText + " - " + teamName.ToUpper();

            }else{
                _tobBarTitle.text = _singleTitleText;
            }
            StartAnimationPopup();
        }

        private void StartAnimationPopup()
        {
            // Before the canvas has scaled, the panels are switched on but nothing slides. The
            // onComplete below never runs, so _popupObject also stays active.
            if (_canvasScaled)
            {
                // Snapping back to base first means a repeated call starts from rest rather than
                // from wherever an earlier slide left off.
                LabelY = _baseYPosition;
               // Lowers the popup over 0.6 s with sine-in easing, by its height plus OUTLINE_Y.
               GoTween tween = new GoTween(this, 0.6f, new GoTweenConfig().floatProp("LabelY", _baseYPosition - _rectHeight - OUTLINE_Y).setEaseType(GoEaseType.SineIn));
                // Raises it back to base over 0.3 s, then deactivates only _popupObject; this
                // component's gameObject stays active.
                GoTween tweenOut = new GoTween(this, 0.3f, new GoTweenConfig().floatProp("LabelY", _baseYPosition).setEaseType(GoEaseType.SineOut)
                    .onComplete((AbstractGoTween completedTween) =>
                    {
                        _popupObject.SetActive(false);
                    }));
                var flow = new GoTweenFlow();
                flow.insert(0, tween);
                // The return starts at 1.6 s, so the popup rests at the lowered spot from 0.6 s to
                // 1.6 s, and the whole run ends at 1.9 s.
                flow.insert(1.6f, tweenOut);
                flow.play();
            }
        }

        /// <summary>
        /// Payload for a single substitution announcement, read by OnShowSingleChangeEvent.
        /// </summary>
        public class ShowSingleChangeEvent : CoreGameEvent
        {
            public string ContenderInName { get; }
            public string ContenderOutName { get; }
            public string TeamName { get; }

            public ShowSingleChangeEvent(string contenderInName, string contenderOutName, string teamName)
            {
                ContenderInName = contenderInName;
                ContenderOutName = contenderOutName;
                TeamName = teamName;
            }
        }

        /// <summary>
        /// Payload for a multiple-substitution announcement; an empty or null TeamName gives the
        /// plain title.
        /// </summary>
        public class ShowMultipleChangeEvent : CoreGameEvent
        {
            public string TeamName { get; }
            public ShowMultipleChangeEvent(string teamName)
            {
                TeamName = teamName;
            }
        }
    }
}

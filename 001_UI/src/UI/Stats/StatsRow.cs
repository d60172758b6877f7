/*
 * Renders one player line of a statistics table and drives its substitution control. SetData fills
 * per-set values and replaces each stat cell with a dash when the player did not play that set.
 * SetDataAllSets always writes cumulative totals, and both show points as attack, block and serve
 * wins summed. The change methods switch the row's icon, background colour and ChangeState
 * together, and ResetChange reports whether a From or On selection was cleared.
 */
using Saveable;
using UI.Controls;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Stats
{
    public class StatsRow : MonoBehaviour
    {
        [SerializeField] private Text _position;
        [SerializeField] private Text _playerName;
        [SerializeField] private Text _points;
        [SerializeField] private Text _attack;
        [SerializeField] private Text _block;
        [SerializeField] private Text _server;
        [SerializeField] private Text _errors;

        [SerializeField] private Button _changeButton;
        [SerializeField] private Image _changeImage;

        [SerializeField] private Image _rowBackground;

        [SerializeField] private Sprite _changeOutSprite;
        [SerializeField] private Sprite _changeInSprite;
        [SerializeField] private Sprite _changeSprite;

        [SerializeField] private Color _enableRowColor;
        [SerializeField] private Color _disableRowColor;

        /// <summary>
        /// Tracks which substitution role the row is in; only the change methods set it, and
        /// ResetChange reads it back.
        /// </summary>
        private ChangeState _changeState;

        public void SetData(string playerName, string playerPosition, StatisticsSetData data, bool wasPlayingInThisSet, bool checkEmpty, bool currentlyPlaying, bool currentSet)
        {
            // Points are the sum of winning attacks, blocks and serves, e.g. 5 + 2 + 1 = 8;
            // opponent errors are shown but not counted.
            int points = data.AttackWin + data.BlockWin + data.ServeWin;
            
            _playerName.text = playerName;
            _position.text = playerPosition;
            // Name and position are always written; only the stat cells go through SetText and can
            // become a dash.
            SetText(points.ToString(), _points, wasPlayingInThisSet);
            
            // Each pair is shown as wins/attempts, e.g. 4 successful attacks out of 9 appear as
            // "4/9".
            SetText($"{data.AttackWin}/{data.AttackAttempt}", _attack, wasPlayingInThisSet);
            SetText($"{data.BlockWin}/{data.BlockAttempt}", _block, wasPlayingInThisSet);
            SetText($"{data.ServeWin}/{data.ServeAttempt}", _server, wasPlayingInThisSet);
            SetText(data.OpponentError.ToString(), _errors, wasPlayingInThisSet);
        }

        private void SetText(string text, Text label, bool wasPlayingInThisSet)
        {
            label.text = wasPlayingInThisSet ? text : "-";
        }

        /// <summary>
        /// Uses the All* cumulative fields with no dash substitution; points are summed the same
        /// way as in SetData.
        /// </summary>
        public void SetDataAllSets(string playerName, string position, StatisticsData data)
        {
            int points = data.AllAttackWin + data.AllBlockWin + data.AllServeWin;
            _playerName.text = playerName;
            _position.text = position;
            _points.text = points.ToString();
            _attack.text = $"{data.AllAttackWin}/{data.AllAttackAttempt}";
            _block.text = $"{data.AllBlockWin}/{data.AllBlockAttempt}";
            _server.text = $"{data.AllServeWin}/{data.AllServeAttempt}";
            _errors.text = data.AllOpponentError.ToString();
        }

        /// <summary>
        /// Marks this row as the outgoing side of a swap: shows the button with the out icon and
        /// restores the enabled background.
        /// </summary>
        public void SetChangeFrom()
        {
            SetChangeButtonVisible(true);
            _changeImage.sprite = _changeOutSprite;
            _rowBackground.color = _enableRowColor;

            _changeState = ChangeState.From;
        }

        /// <summary>
        /// Incoming counterpart of SetChangeFrom, using the in icon and ChangeState.On.
        /// </summary>
        public void SetChangeOn()
        {
            SetChangeButtonVisible(true);
            _changeImage.sprite = _changeInSprite;
            _rowBackground.color = _enableRowColor;

            _changeState = ChangeState.On;
        }

        /// <summary>
        /// Hides the change control; the background dims only when requested, otherwise its current
        /// colour is left as is.
        /// </summary>
        public void DisableChange(bool changeRowBackgroundColor)
        {
            SetChangeButtonVisible(false);
            if (changeRowBackgroundColor)
                _rowBackground.color = _disableRowColor;

            _changeState = ChangeState.None;
        }

        /// <summary>
        /// Restores the neutral change icon and enabled background; the state becomes Base if the
        /// control stays visible and None otherwise. Returns true only when the row was From or On
        /// before, so callers can tell a pending selection was cancelled.
        /// </summary>
        public bool ResetChange(bool changeVisible)
        {
            _changeImage.sprite = _changeSprite;
            SetChangeButtonVisible(changeVisible);
            _rowBackground.color = _enableRowColor;

            ChangeState prevState = _changeState;
            _changeState = changeVisible ? ChangeState.Base : ChangeState.None;
            return prevState == ChangeState.From || prevState == ChangeState.On;
        }

        /// <summary>
        /// Hides or shows the control by changing the image alpha and toggling both the image and
        /// button components, so a hidden row neither draws the icon nor handles clicks.
        /// </summary>
        private void SetChangeButtonVisible(bool visible)
        {
            var color = _changeImage.color;
            color.a = visible ? 255 : 0;
            _changeImage.color = color;

            _changeImage.enabled = visible;
            _changeButton.enabled = visible;
        }

        public enum ChangeState
        {
            From,
            On,
            None,
            Base
        }
    }
}

/*
 * Fills the redeem confirmation popup with the translated message and the star count.
 */
using Core;
using Core.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Bonuses {
    public class RedeemBonusKeyConfirmedPopup : CoreBehaviour {
        [SerializeField]
        private Text _popupText;

        private const string REDEEM_BONUS_KEY_CONFIRMED_TEXT = "REDEEM_BONUS_KEY_CONFIRMED";

        [CoreInject]
        private GameTranslator _gameTranslator;

        public void SetAmountOfStars(int stars) {
            string SheetName = _gameTranslator.Translate(REDEEM_BONUS_KEY_CONFIRMED_TEXT);
            // The translation is used as a format string, so a {0} in it is replaced by the count,
            // e.g. 25.
            _popupText.text = string.Format(SheetName, stars);
        }
    }
}

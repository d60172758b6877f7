/*
 * Shows a badge for new messages. A positive count shows the image and the number; zero or a
 * negative count hides the image and blanks the text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.MainMenu
{
    public class MessagesIndicator : MonoBehaviour
    {
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Text _amount;
        [SerializeField]
        private Button _button;

        public void SetActive(int count)
        {
            if (count > 0)
            {
                _image.gameObject.SetActive(true);
                _amount.text = count.ToString();
            }
            else
            {
                _image.gameObject.SetActive(false);
                _amount.text = string.Empty;
            }
        }
        
    }
}

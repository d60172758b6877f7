using UnityEngine;
using UnityEngine.UI;

public class MenuPrivacyPolicyBtnController : MonoBehaviour 
{
    /// <summary>
    /// Sprite button for polish language
    /// </summary>
    public Sprite PlImg;
    /// <summary>
    /// Sprite button for english language
    /// </summary>
    public Sprite EngImg;


    /// <summary>
    /// Reference on button component
    /// </summary>
    private Button vrcButton;

    
    /// <summary>
    /// On ANY start we should refresh text according to current language
    /// </summary>
	private void Start () 
    {
        // A Button must be on the same object. The class does not require one via
        // RequireComponent.
        vrcButton = GetComponent<Button>();

        Refresh();
	}



    /// <summary>
    /// Repsond to change language btn click
    /// </summary>
    public void OnLanguageBtnClick()
    {
        Refresh();
    }


    /// <summary>
    /// Refresh single btn image
    /// </summary>
    private void Refresh()
    {
        En_GameLanguage vrlLanguage = GameHelper.GetGameLanguage();

        // Any language other than PL falls back to the English sprite.
        vrcButton.image.sprite = vrlLanguage == En_GameLanguage.PL ? PlImg : EngImg;
    }
}

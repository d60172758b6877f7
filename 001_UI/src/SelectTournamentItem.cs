#region NAMESPACES

using UnityEngine;
using UnityEngine.UI;

#endregion

/// <summary>
/// One tournament choice in the selection view; picking it creates a new game in the chosen save
/// slot.
/// </summary>
public class SelectTournamentItem : MonoBehaviour
{
    #region Public Attributes
    public Text TournamentTitle = null;
    public Image TournamentImage = null;
    #endregion
    #region Private Attributes
    private int vrcTournamentSlotId = -1;
    /// <summary>
    /// The save slot received from the manager is passed on to AddNewGame, so the tournament is
    /// created in the slot the user picked.
    /// </summary>
    private int vrcSaveSlotId = -1;
    private LoadingSaveManager vrcManager = null;
    private En_TeamCompetitionType vrcTournamentType = En_TeamCompetitionType.None;

    #endregion
    #region Methods
    /// <summary>
    /// Init item data from loading save manager
    /// </summary>
    /// <param name="vrpTournamentSlotId">tournament id</param>
    /// <param name="vrpSaveSlotId">save slot id</param>
    /// <param name="vrpManager"> loading save manager</param>
    /// <param name="vrpType">type tournament</param>
    public void Init(int vrpTournamentSlotId, int vrpSaveSlotId, LoadingSaveManager vrpManager, En_TeamCompetitionType vrpType)
    {
        vrcTournamentType = vrpType;
        vrcTournamentSlotId = vrpTournamentSlotId;
        vrcSaveSlotId = vrpSaveSlotId;
        vrcManager = vrpManager;
        InitData();
    }
    /// <summary>
    /// Init data item
    /// </summary>
    private void InitData()
    {
        TextManager tmSharedRef = null;
        tmSharedRef = (TextManager)SceneLoader.GetParams("keyTextManager");
        TournamentTitle.text = tmSharedRef.Get(vrcTournamentType.GetCompetitionDisplayTag());
        // The sprite path comes from the competition type; a missing resource leaves the image
        // with a null sprite.
        TournamentImage.sprite = UnityEngine.Resources.Load<Sprite>(vrcTournamentType.GetCompetitionImagePath());

    }
    /// <summary>
    /// OnEvent
    /// </summary>
    public void OnSlotBtnClick()
    {
        //Play sound
        MenuSoundManager.PlayBtnClick();

        // AddNewGame hides the menus and loads the next scene, so nothing should follow this call.
        vrcManager.AddNewGame(vrcTournamentType, vrcSaveSlotId);
    }


    #endregion Methods
}

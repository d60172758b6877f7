/*
 * After a match, shows the victory or defeat panel along with the currency each outcome pays, and
 * pays the player's outcome once. Start decides the outcome from the sets count, picks reward ids
 * by set length and fills both amounts. Only if the match data shows no payout yet does it add the
 * currency, mark the match and save the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class VictoryDefeatPanel : MonoBehaviour {
    
    public Text DefeatExperienceValue;
    public Text VictoryExperienceValue;
    public GameObject DefeatPanel;
    public GameObject VictoryPanel;

    public GameSaveManager Pr_GameSave {
        // FindObjectOfType runs on every read, so each use of Pr_GameSave or Pr_MatchData searches
        // the scene again.
        get { return FindObjectOfType<GameSaveManager>(); }
    }

    public GameSaveMatchData Pr_MatchData {
        get { return Pr_GameSave.Pr_CurrentGame.Pr_Result; }
    }
    
    #region MonoBehaviour API

    // Use this for initialization
    void Start () {
        SetPlayerTeamIsVictorius(GetIsPlayerVictorius());
        AddPointsForVictoryOrDefeat();
    }

    #endregion

    private bool GetIsPlayerVictorius() {
        // Victory only when Pr_SetsTeamDown is exactly 3; any other count, 0 included, shows
        // defeat.
        return Pr_MatchData.Pr_RulesPoints.Pr_SetsTeamDown == 3;
    }

    private void SetPlayerTeamIsVictorius(bool vrpVictorius) {
        DefeatPanel.SetActive(!vrpVictorius);
        VictoryPanel.SetActive(vrpVictorius);
    }

    private void AddPointsForVictoryOrDefeat() {
        string pointsIdDefeat = "currency_from_defeat_short";
        string pointsIdVictorious = "currency_from_victory_short";
        // Maps points per set to reward ids: 12 to short, 18 to normal, 25 to long. Any other
        // value keeps the short ids set above.
        switch (Pr_MatchData.Pr_RulesPoints.Pr_MaxPointsInSet) {
            case 12:
                pointsIdDefeat = "currency_from_defeat_short";
                pointsIdVictorious = "currency_from_victory_short";
                break;
            case 18:
                pointsIdDefeat = "currency_from_defeat_normal";
                pointsIdVictorious = "currency_from_victory_normal";
                break;
            case 25:
                pointsIdDefeat = "currency_from_defeat_long";
                pointsIdVictorious = "currency_from_victory_long";
                break;
        }
        DefeatExperienceValue.text = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction(pointsIdDefeat).ToString();
        VictoryExperienceValue.text = VirtualStoreAssets.GetVirtualCurrencyAmountFromAction(pointsIdVictorious).ToString();
        // The flag makes the payout happen once per match even if the panel starts again; it is
        // set and saved right after paying.
        if (!Pr_MatchData.Pr_AddedPointsForMatchEnded) {
            VirtualStoreAssets.AddVirtualCurrency(!GetIsPlayerVictorius() ? pointsIdDefeat : pointsIdVictorious);
            Pr_MatchData.Pr_AddedPointsForMatchEnded = true;
            Pr_GameSave.Pr_CurrentGame.Save();
        }
    }
}

/*
 * Records the more-games achievement when the scene starts, and treats a released Space or Escape
 * key as the top bar's back button.
 */
using UnityEngine;

public class MoreGamesSceneManager : MonoBehaviour
{
    public TopBarScript TopBar;

    void Start()
    {
        AchievementInfo vrlAchievement = AchievementInfo.CreateMoreGames();
        AchievementsManager.AchievementEvent(vrlAchievement);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Escape))
            TopBar.OnBackButtonClickedEventFromGUI();
    }
}

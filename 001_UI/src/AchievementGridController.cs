/*
 * Builds the achievement grid. Awake finds the scene's AchievementsManager first, so Start can
 * instantiate one item prefab under ContentTransform for each entry in Pr_AchievementsList. Start
 * then initializes each item with its achievement, the action controller and the manager.
 */
using UnityEngine;

public class AchievementGridController : MonoBehaviour
{
    public Transform ContentTransform;

    public GameObject PrefabItem;
    private AchievementsManager vrcManager;

    public AchievemtnGridActionController ActionController;

    private void Awake()
    {
        vrcManager = GameObject.FindObjectOfType<AchievementsManager>();
    }

    // Use this for initialization
    void Start()
    {
        CreateItems();
    }

    private void CreateItems()
    {
        var achievements = vrcManager.Pr_AchievementsList;
        foreach (var achievement in achievements)
        {
            var item = CreateItem();
            item.Init(achievement, ActionController, vrcManager);
        }
    }

    private AchievementGridItem CreateItem()
    {
        var item = GameObject.Instantiate(PrefabItem, Vector3.zero, Quaternion.identity, ContentTransform);
        // The prefab must carry an AchievementGridItem component, since Init is called on the
        // result.
        return item.GetComponent<AchievementGridItem>();
    }

}

/*
 * Shows one skill as a translated name and a row of star images. The first Pr_Level stars use the
 * enabled sprite, and the rest use the disabled one.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skill : MonoBehaviour
{
    public string SkillNameTranslationLabel;
    public Sprite StarDisableSprite;
    public Sprite StarEnableSprite;
    public Image[] Stars;
    public Text SkillName;

    public int Pr_Level { get; set; }

    void Start()
    {
        SetSkillTranslationLabel(SkillNameTranslationLabel);
    }

    public void SetSkillTranslationLabel(string vrpTranslationLabel)
    {
        SkillNameTranslationLabel = vrpTranslationLabel;
        // Reads the TextManager from the scene parameters on each call, so "keyTextManager" must
        // be set before Start.
        TextManager vrlManager = (TextManager)SceneLoader.GetParams("keyTextManager");
        SetSkillName(vrlManager.Get(SkillNameTranslationLabel));
    }

    public void SetSkillName(string vrpSkillName)
    {
        SkillName.text = vrpSkillName;
    }

    public void SetSkillLevel(int vrpLevel)
    {
        Pr_Level = vrpLevel;
        // With five stars and level 3, indices 0 to 2 are enabled and 3 and 4 are disabled; a
        // level of 0 or below disables all stars, and a level above the star count enables all.
        for(int i = 0; i < Stars.Length; i++)
        {
            Stars[i].color = Color.white;
            Stars[i].sprite = (i >= vrpLevel ) ? StarDisableSprite : StarEnableSprite;
        }
    }
}

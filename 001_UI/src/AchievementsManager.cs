/*
 * Loads achievement definitions from a bundled XML resource, pairs each one with per-player
 * progress kept by SaveDataXml, and updates that progress by difficulty level. Awake keeps a
 * single instance alive across scenes. It deserializes the definitions, orders them by position
 * and attaches saved user data; Start then hooks the panel's animation event. Game code reaches
 * the manager through the static AchievementEvent, which passes the manager to the
 * AchievementChecker and saves afterwards. Completing an achievement pays stars for newly finished
 * levels, logs an analytics event and queues the achievement. AchievementPanel then shows the
 * queue one item at a time whenever it is not animating.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Awake fetches these three components with GetComponent, so they must sit on this same
/// GameObject.
/// </summary>
[RequireComponent(typeof(AchievementChecker))]
[RequireComponent(typeof(AchievementPanel))]
[RequireComponent(typeof(AchievementsSpritesIcons))]
public class AchievementsManager : MonoBehaviour
{
    private AchievementChecker vrcChecker;
    private AchievementPanel vrcPanel;

    /// <summary>
    /// Definitions in file order; FindAchivWithId and MergeWithAchievementSaver work on this list.
    /// </summary>
    public AchievementsRoot Pr_Achievements { get; internal set; }
    /// <summary>
    /// Holds the same achievement objects as Pr_Achievements, sorted by Pr_Position once
    /// CreateAchievementsList has filled the missing positions.
    /// </summary>
    public List<Achievement> Pr_AchievementsList { get; internal set; }
    /// <summary>
    /// Player progress, whose Pr_Result is non-null after LoadSavedData. SetAchievementCurrentValue
    /// and UnlockAchievemnt save it directly, and AchievementEvent saves it after each checker
    /// pass.
    /// </summary>
    public SaveDataXml<AchievementsSavedData> Pr_AchivsSavedData { get; internal set; }

    public AchievementsSpritesIcons Pr_SpriteIcons { get; internal set; }
    /// <summary>
    /// First-in, first-out list of completed achievements waiting for the panel; items are always
    /// taken from index 0.
    /// </summary>
    private List<Achievement> Pr_AchievementsQueue { get; set; }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // FindObjectsOfType also returns this instance. A count above one therefore means another
        // manager already exists, for example one kept from an earlier scene by DontDestroyOnLoad,
        // and this copy removes itself before loading anything.
        AchievementsManager[] vrlManagers = FindObjectsOfType<AchievementsManager>();

        if (vrlManagers.Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            // The queue must exist before any completion reaches AddToQueue.
            Pr_AchievementsQueue = new List<Achievement>();
            
            vrcChecker = GetComponent<AchievementChecker>();
            vrcPanel = GetComponent<AchievementPanel>();
            Pr_SpriteIcons = GetComponent<AchievementsSpritesIcons>();
            
            LoadSavedData();
        }
    }

    private void Start()
    {
        // When the panel's ending animation changes state, OnPanelStateChanged gets the chance to
        // show the next queued achievement.
        vrcPanel.GetEndingLerp().Ev_StateChanged += OnPanelStateChanged;
    }

    /// <summary>
    /// Entry point for game code. It finds the live manager, lets its checker react to the event
    /// with that manager, then saves progress once; with no manager present, the event is ignored.
    /// </summary>
    public static void AchievementEvent(AchievementInfo vrpInfo)
    {
        AchievementsManager vrlMngr = FindObjectOfType<AchievementsManager>();

        if(vrlMngr != null)
        {
            vrlMngr.vrcChecker.OnAchievementEvent(vrlMngr, vrpInfo);
            vrlMngr.Pr_AchivsSavedData.Save();
        }
    }

    private void CreateAchievementsList()
    {
        // Starts at -1 so that auto-numbering begins at 0 when no achievement has a non-negative
        // position.
        int vrlPosCounter = -1;
        foreach (Achievement vrlAchiv in Pr_Achievements.Pr_Achievements)
        {
            // Pr_Position is nullable; only non-negative explicit values count toward the highest
            // position.
            if (vrlAchiv.Pr_Position != null && vrlAchiv.Pr_Position >= 0 && vrlPosCounter < vrlAchiv.Pr_Position)
            {
                vrlPosCounter = (int)vrlAchiv.Pr_Position;
            }
        }

        Pr_AchievementsList = new List<Achievement>(Pr_Achievements.Pr_Achievements);
        // Sorting a copy by Pr_Id gives auto-assigned positions id order without reordering
        // Pr_Achievements. Example: ids 1, 2, 3, 4 with positions 2, null, 0, null give a maximum
        // of 2. Id 2 then gets 3 and id 4 gets 4, so the final order is ids 3, 1, 2, 4.
        Pr_AchievementsList.Sort((x, y) => x.Pr_Id.CompareTo(y.Pr_Id));
        vrlPosCounter++;

        foreach(Achievement vrlAchiv in Pr_AchievementsList)
        {
            if(vrlAchiv.Pr_Position == null)
            {
                // This writes onto the same Achievement objects that Pr_Achievements holds, so the
                // assigned position is visible there too.
                vrlAchiv.Pr_Position = vrlPosCounter++;
            }
        }

        // Every position is set by now, so the int casts hold; negative explicit positions sort
        // ahead of position 0.
        Pr_AchievementsList.Sort((x, y) => ((int)x.Pr_Position).CompareTo((int)y.Pr_Position));
    }

    private void LoadSavedData()
    {
        XmlSerializer vrlSerializer = new XmlSerializer(typeof(AchievementsRoot));
        // Definitions come from the XML/Achievements TextAsset under Resources, not from the save
        // file.
        TextAsset vrlTxtAsset = (TextAsset)UnityEngine.Resources.Load("XML/Achievements", typeof(TextAsset));
        StreamReader vrlReader = new StreamReader(SaveDataXml<AchievementsRoot>.GenerateStreamFromString(vrlTxtAsset.text));
        Pr_Achievements = (AchievementsRoot)vrlSerializer.Deserialize(vrlReader);

        // Ordering runs before save data is attached because it depends only on definition fields.
        CreateAchievementsList();

        Pr_AchivsSavedData = new SaveDataXml<AchievementsSavedData>("AchievementsSavedData");
        Pr_AchivsSavedData.Load();

        // If Load leaves Pr_Result null, progress starts from an empty AchievementsSavedData.
        if (Pr_AchivsSavedData.Pr_Result != null)
        {
            // The id map is XmlIgnore, so after deserialization only the list is filled. The map
            // must be rebuilt before MergeWithAchievementSaver, or GetOrAddAchievementId would add
            // second records for ids already saved.
            Pr_AchivsSavedData.Pr_Result.CreateDictionary();
        }
        else
        {
            Pr_AchivsSavedData.Pr_Result = new AchievementsSavedData();
        }

        // After this, every definition with a non-negative id holds its AchievementUserData, and
        // empty records exist for ids not saved before.
        Pr_Achievements.MergeWithAchievementSaver(Pr_AchivsSavedData.Pr_Result);
    }

    /// <summary>
    /// Stores an absolute progress value and reports whether it reaches the target Pr_Value. It
    /// returns false without writing progress when definitions are missing, the id is unknown, or
    /// the target is -1 or lower. Achievements without per-difficulty completion keep this value
    /// only in the Hard slot. Example: with target 10, value 12 gives true and value 9 gives false.
    /// Nothing is saved here.
    /// </summary>
    public bool SetAchievementValueAndCheckCompleted(long vrpId, En_DifficultyLevel vrpDifficultyLevel, int vrpValue)
    {
        if (Pr_Achievements == null)
        {
            return false;
        }

        Achievement vrlAchiv = Pr_Achievements.FindAchivWithId(vrpId);

        if (vrlAchiv == null)
        {
            return false;
        }

        // Links the record on demand for achievements that MergeWithAchievementSaver skipped.
        if (vrlAchiv.Pr_SavedAchievement == null)
        {
            vrlAchiv.Pr_SavedAchievement = Pr_AchivsSavedData.Pr_Result.GetOrAddAchievementId(vrpId);
        }

        int vrlValue = vrlAchiv.Pr_Value;

        // Targets of -1 or lower never count as reached through this method.
        if (vrlValue <= -1)
        {
            return false;
        }

        if (vrlAchiv.Pr_CompletionOnDifficultyLevels)
        {
            switch (vrpDifficultyLevel)
            {
                case En_DifficultyLevel.EASY:   vrlAchiv.Pr_SavedAchievement.Pr_CurrentValueEasy = vrpValue; break;
                case En_DifficultyLevel.NORMAL: vrlAchiv.Pr_SavedAchievement.Pr_CurrentValueNormal = vrpValue; break;
                case En_DifficultyLevel.HARD:   vrlAchiv.Pr_SavedAchievement.Pr_CurrentValueHard = vrpValue; break;
            }
        }
        else
        {
            vrlAchiv.Pr_SavedAchievement.Pr_CurrentValueHard = vrpValue;
        }

        return vrpValue >= vrlValue;
    }

    /// <summary>
    /// Adds one to the progress for the given level and returns whether it now reaches Pr_Value.
    /// With per-difficulty completion, a harder level raises the easier slots to its new count and
    /// never lowers them. Example: Easy 1, Normal 4, Hard 2 incremented on HARD gives Hard 3 and
    /// Easy 3, while Normal stays 4; the result is 3 &gt;= target. Otherwise all three slots go up
    /// and Hard is compared.
    /// </summary>
    public bool IncrementAchievementValueAndCheckCompleted(Achievement vrpAchievement, En_DifficultyLevel vrpDifficultyLevel)
    {
        if (vrpAchievement == null)
        {
            return false;
        }

        if (vrpAchievement.Pr_SavedAchievement == null)
        {
            vrpAchievement.Pr_SavedAchievement = Pr_AchivsSavedData.Pr_Result.GetOrAddAchievementId(vrpAchievement.Pr_Id);
        }

        int vrlValue = vrpAchievement.Pr_Value;

        if (vrlValue <= -1)
        {
            return false;
        }

        // Stays 0 when the level matches no case, so the result is then 0 >= target.
        int vrlOperation = 0;

        if (vrpAchievement.Pr_CompletionOnDifficultyLevels)
        {
            switch (vrpDifficultyLevel)
            {
                case En_DifficultyLevel.EASY:
                    vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy++;
                    vrlOperation = vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy;
                    break;

                case En_DifficultyLevel.NORMAL:
                    vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueNormal++;
                    vrlOperation = vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueNormal;
                    if (vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy < vrlOperation)
                    {
                        vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy = vrlOperation;
                    }
                    break;

                case En_DifficultyLevel.HARD:
                    vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueHard++;
                    vrlOperation = vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueHard;
                    if (vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy < vrlOperation)
                    {
                        vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy = vrlOperation;
                    }
                    if (vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueNormal < vrlOperation)
                    {
                        vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueNormal = vrlOperation;
                    }
                    break;
            }
        }
        else
        {
            vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy++;
            vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueNormal++;
            vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueHard++;
            vrlOperation = vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueHard;
        }

        return vrlOperation >= vrlValue;
    }

    /// <summary>
    /// Overwrites progress for one level, clamped to at most Pr_Value, then saves. Example: target
    /// 10 and new value 15 store 10. The chosen slot is set even if that lowers it, while easier
    /// slots are only raised to the new value. Without per-difficulty completion, all three slots
    /// get the same value.
    /// </summary>
    public void SetAchievementCurrentValue(Achievement vrpAchievement, En_DifficultyLevel vrpDifficultyLevel, int vrpNewValue)
    {
        if (vrpAchievement == null)
        {
            return;
        }

        if (vrpAchievement.Pr_SavedAchievement == null)
        {
            vrpAchievement.Pr_SavedAchievement = Pr_AchivsSavedData.Pr_Result.GetOrAddAchievementId(vrpAchievement.Pr_Id);
        }

        vrpNewValue = Mathf.Min(vrpNewValue, vrpAchievement.Pr_Value);

        if (vrpAchievement.Pr_CompletionOnDifficultyLevels)
        {
            switch (vrpDifficultyLevel)
            {
                case En_DifficultyLevel.EASY:
                    vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy = vrpNewValue;
                    break;

                case En_DifficultyLevel.NORMAL:
                    if (vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy < vrpNewValue)
                    {
                        vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy = vrpNewValue;
                    }
                    vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueNormal = vrpNewValue;
                    break;

                case En_DifficultyLevel.HARD:
                    if (vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy < vrpNewValue)
                    {
                        vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy = vrpNewValue;
                    }
                    if (vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueNormal < vrpNewValue)
                    {
                        vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueNormal = vrpNewValue;
                    }
                    vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueHard = vrpNewValue;
                    break;
            }
        }
        else
        {
            vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy = vrpNewValue;
            vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueNormal = vrpNewValue;
            vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueHard = vrpNewValue;
        }
        
        Pr_AchivsSavedData.Save();
    }

    /// <summary>
    /// Marks the achievement unlocked in saved data and saves at once; the grid screen calls this
    /// after a purchase.
    /// </summary>
    public void UnlockAchievemnt(Achievement vrpAchievement)
    {
        if (vrpAchievement == null)
        {
            return;
        }

        if (vrpAchievement.Pr_SavedAchievement == null)
        {
            vrpAchievement.Pr_SavedAchievement = Pr_AchivsSavedData.Pr_Result.GetOrAddAchievementId(vrpAchievement.Pr_Id);
        }

        vrpAchievement.Pr_SavedAchievement.Pr_Unlocked = true;

        Pr_AchivsSavedData.Save();
    }

    /// <summary>
    /// Completes the given level and every easier one, setting their progress to Pr_Value. It then
    /// logs analytics, unlocks the achievement, grants and stores the reward, and queues it for
    /// display. Returns the stars granted, or 0 when definitions or the achievement are missing.
    /// Without per-difficulty completion, all three levels complete together. Progress is not saved
    /// here.
    /// </summary>
    public int CompleteAchievement(Achievement vrpAchievement, En_DifficultyLevel vrpDifficultyLevel)
    {
        if (Pr_Achievements == null || vrpAchievement == null)
        {
            return 0;
        }

        if (vrpAchievement.Pr_SavedAchievement == null)
        {
            vrpAchievement.Pr_SavedAchievement = Pr_AchivsSavedData.Pr_Result.GetOrAddAchievementId(vrpAchievement.Pr_Id);
        }

        // The flags are captured before they change, so the reward counts only levels newly
        // completed by this call.
        bool vrlCompleatedEasy = vrpAchievement.Pr_SavedAchievement.Pr_CompletedEasy;
        bool vrlCompleatedNormal = vrpAchievement.Pr_SavedAchievement.Pr_CompletedNormal;
        bool vrlCompleatedHard = vrpAchievement.Pr_SavedAchievement.Pr_CompletedHard;

        if (vrpAchievement.Pr_CompletionOnDifficultyLevels)
        {
            switch (vrpDifficultyLevel)
            {
                case En_DifficultyLevel.EASY:
                    vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy = vrpAchievement.Pr_Value;
                    vrpAchievement.Pr_SavedAchievement.Pr_CompletedEasy = true;
                    break;

                case En_DifficultyLevel.NORMAL:
                    vrpAchievement.Pr_SavedAchievement.Pr_CompletedEasy = true;
                    vrpAchievement.Pr_SavedAchievement.Pr_CompletedNormal = true;
                    vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueNormal = vrpAchievement.Pr_Value;
                    vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy = vrpAchievement.Pr_Value;
                    break;

                case En_DifficultyLevel.HARD:
                    vrpAchievement.Pr_SavedAchievement.Pr_CompletedEasy = true;
                    vrpAchievement.Pr_SavedAchievement.Pr_CompletedNormal = true;
                    vrpAchievement.Pr_SavedAchievement.Pr_CompletedHard = true;
                    vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueHard = vrpAchievement.Pr_Value;
                    vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueNormal = vrpAchievement.Pr_Value;
                    vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy = vrpAchievement.Pr_Value;
                    break;
            }
            ReportAchievementComplete(vrpAchievement.Pr_Id, vrpDifficultyLevel);
        }
        else
        {
            vrpAchievement.Pr_SavedAchievement.Pr_CompletedEasy = true;
            vrpAchievement.Pr_SavedAchievement.Pr_CompletedNormal = true;
            vrpAchievement.Pr_SavedAchievement.Pr_CompletedHard = true;
            vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueHard = vrpAchievement.Pr_Value;
            vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueNormal = vrpAchievement.Pr_Value;
            vrpAchievement.Pr_SavedAchievement.Pr_CurrentValueEasy = vrpAchievement.Pr_Value;
            ReportAchievementComplete(vrpAchievement.Pr_Id);
        }

        vrpAchievement.Pr_SavedAchievement.Pr_Unlocked = true;

        int vrlReward = OnAchievementCompletedReward(vrpAchievement, vrlCompleatedEasy, vrlCompleatedNormal, vrlCompleatedHard);
        vrpAchievement.Pr_Reward = vrlReward;

        AddToQueue(vrpAchievement);

        return vrlReward;
    }

    /// <summary>
    /// Pays 30, 35 and 40 stars for Easy, Normal and Hard completions that were false before the
    /// call. Example: Easy done earlier, now completed on HARD, pays 35 + 40 = 75, and repeating
    /// the call pays 0. AddStars runs even when the sum is 0.
    /// </summary>
    private int OnAchievementCompletedReward(Achievement vrpAchiv, bool vrpCompletedEasy, bool vrpCompletedNormal, bool vrpCompletedHard)
    {
        int vrlReward = 0;

        if(vrpAchiv.Pr_SavedAchievement.Pr_CompletedEasy && !vrpCompletedEasy)
        {
            vrlReward += 30;
        }

        if (vrpAchiv.Pr_SavedAchievement.Pr_CompletedNormal && !vrpCompletedNormal)
        {
            vrlReward += 35;
        }

        if (vrpAchiv.Pr_SavedAchievement.Pr_CompletedHard && !vrpCompletedHard)
        {
            vrlReward += 40;
        }

        StoreAssets.AddStars(vrlReward);

        // Only the last ExperienceBarAnim found is animated; an empty result skips animation.
        ExperienceBarAnim[] vrlBars = FindObjectsOfType<ExperienceBarAnim>();
        if(vrlBars != null && vrlBars.Length > 0)
        {
            vrlBars[vrlBars.Length - 1].AnimateExperienceValue(-1);
        }

        return vrlReward;
    }

    private void AddToQueue(Achievement vrpAchievement)
    {
        Pr_AchievementsQueue.Add(vrpAchievement);

        TryToShowNextAchievement();
    }

    /// <summary>
    /// Shows the oldest queued achievement when the panel is idle; while the panel animates, items
    /// wait until OnPanelStateChanged calls again. If ShowAchievement rejects an item, that item is
    /// dropped and the next one is tried at once, so one call can consume several entries.
    /// </summary>
    private void TryToShowNextAchievement()
    {
        if (Pr_AchievementsQueue.Count == 0)
        {
            return;
        }

        if (!vrcPanel.IsAnimating())
        {
            Achievement vrlAchiv = Pr_AchievementsQueue[0];
            Pr_AchievementsQueue.RemoveAt(0);

            bool vrlResult = vrcPanel.ShowAchievement(vrlAchiv, this);
            if(!vrlResult)
            {
                TryToShowNextAchievement();
            }
        }
    }

    /// <summary>
    /// Acts only when vrpStarted is false; the script and direction arguments are not used.
    /// </summary>
    private void OnPanelStateChanged(LerpScript vrpScript, bool vrpForward, bool vrpStarted)
    {
        if(!vrpStarted)
        {
            TryToShowNextAchievement();
        }
    }

    /// <summary>
    /// Per-difficulty analytics event: the action is ActionCapturedAchievements formatted with the
    /// id, the label is the level and the value is 0. A level matching no case leaves the label
    /// empty.
    /// </summary>
    private void ReportAchievementComplete(long vrpID, En_DifficultyLevel vrpDifficultyLvl)
    {
        string vLabel = string.Empty;
        switch (vrpDifficultyLvl)
        {
            case En_DifficultyLevel.EASY:
                vLabel = GAHelper.LabelEasy;
                break;
            case En_DifficultyLevel.NORMAL:
                vLabel = GAHelper.LabelNormal;
                break;
            case En_DifficultyLevel.HARD:
                vLabel = GAHelper.LabelHard;
                break;
        }
        string vAction = string.Format(GAHelper.ActionCapturedAchievements, vrpID);

        GAHelper.ReportEvent(GAHelper.CategoryAchievements, vAction, vLabel, 0);
    }

    /// <summary>
    /// Variant for achievements without difficulty levels, sent with an empty label.
    /// </summary>
    private void ReportAchievementComplete(long vrpID)
    {
        string vAction = string.Format(GAHelper.ActionCapturedAchievements, vrpID);
        GAHelper.ReportEvent(GAHelper.CategoryAchievements, vAction, string.Empty, 0);
    }
}

/// <summary>
/// XML root of the definitions file; each Achievement item under the Achievements element becomes
/// one Achievement.
/// </summary>
[System.Xml.Serialization.XmlRootAttribute("AchievementsRoot")]
public class AchievementsRoot
{
    public AchievementsRoot()
    {
        // Starting with an empty list keeps lookups and merging working when the file has no
        // Achievements element.
        Pr_Achievements = new List<Achievement>();
    }

    [XmlArray("Achievements")]
    [XmlArrayItem("Achievement", typeof(Achievement))]
    public List<Achievement> Pr_Achievements { get; set; }

    /// <summary>
    /// Linear search that returns the first achievement with the id, or null if there is none.
    /// </summary>
    public Achievement FindAchivWithId(long vrpId)
    {
        if (Pr_Achievements != null)
        {
            return Pr_Achievements.Find(x => x.Pr_Id == vrpId);
        }

        return null;
    }

    /// <summary>
    /// Attaches saved progress to each definition with a non-negative id and adds an empty record
    /// for ids the save lacks; negative ids get none. The saver's map must be filled first.
    /// </summary>
    public void MergeWithAchievementSaver(AchievementsSavedData vrpSaver)
    {
        if (Pr_Achievements == null || vrpSaver == null)
        {
            return;
        }

        foreach (Achievement vrlAchiv in Pr_Achievements)
        {
            if(vrlAchiv.Pr_Id >= 0)
            {
                AchievementUserData vrlUserData = vrpSaver.GetOrAddAchievementId(vrlAchiv.Pr_Id);
                vrlAchiv.Pr_SavedAchievement = vrlUserData;
            }
        }
    }
}

/// <summary>
/// Saved progress: the list is what gets serialized, and Pr_SavedDataMap indexes the same objects
/// by id.
/// </summary>
[System.Xml.Serialization.XmlRootAttribute("AchievementsSavedData")]
public class AchievementsSavedData
{
    [XmlArray("AchievementsSavedDataList")]
    [XmlArrayItem("AchievementUserData", typeof(AchievementUserData))]
    public List<AchievementUserData> Pr_SavedData { get; set; }
    /// <summary>
    /// Not serialized; CreateDictionary fills it after loading, and GetOrAddAchievementId keeps it
    /// in step with the list.
    /// </summary>
    [XmlIgnore]
    public Dictionary<long, AchievementUserData> Pr_SavedDataMap;

    public AchievementsSavedData()
    {
        Pr_SavedData = new List<AchievementUserData>();
        Pr_SavedDataMap = new Dictionary<long, AchievementUserData>();
    }

    /// <summary>
    /// Indexes loaded records by id. Negative ids are skipped, and for a duplicate id the first
    /// record in the list wins while later ones stay in the list unindexed. Ids already in the map
    /// are not added again.
    /// </summary>
    public void CreateDictionary()
    {
        if (Pr_SavedData != null)
        {
            foreach (AchievementUserData vrlSaved in Pr_SavedData)
            {
                if (vrlSaved.Pr_Id >= 0)
                {
                    if (!Pr_SavedDataMap.ContainsKey(vrlSaved.Pr_Id))
                    {
                        Pr_SavedDataMap.Add(vrlSaved.Pr_Id, vrlSaved);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the indexed record for the id, or creates one and adds it to both the list, so it
    /// gets saved, and the map.
    /// </summary>
    public AchievementUserData GetOrAddAchievementId(long vrpId)
    {
        AchievementUserData vrlUserData = null;
        if (Pr_SavedDataMap.ContainsKey(vrpId))
        {
            vrlUserData = Pr_SavedDataMap[vrpId];
        }
        else
        {
            vrlUserData = CreateAchievement(vrpId);
            Pr_SavedData.Add(vrlUserData);
            Pr_SavedDataMap.Add(vrpId, vrlUserData);
        }

        return vrlUserData;
    }

    private AchievementUserData CreateAchievement(long vrpId)
    {
        AchievementUserData vrlUserData = new AchievementUserData();
        vrlUserData.Pr_Id = vrpId;

        return vrlUserData;
    }
}

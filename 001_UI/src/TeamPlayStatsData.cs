/*
 * Per-player statistics stored per set and saved as XML. StatisticsDataNew holds one
 * StatisticsSetDataNew per set and sums each counter across them, and both classes can be built
 * from the older StatisticsData layout. Saved data is matched against the XML element names given
 * in the attributes, so changing those names leaves values from existing saves unread.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRootAttribute("StatisticsDataNew")]
public class StatisticsDataNew
{

    /// <summary>
    /// Starts with an empty set list, which InitStats fills.
    /// </summary>
    public StatisticsDataNew()
    {
        Pr_StatsInSet = new List<StatisticsSetDataNew>();
    }

    [XmlArrayAttribute("StatsSetData")]
    [XmlArrayItemAttribute("StatisticsSetDataNew", typeof(StatisticsSetDataNew))]
    public List<StatisticsSetDataNew> Pr_StatsInSet
    {
        get;
        set;
    }


    /// <summary>
    /// Appends sets numbered 0 to 4; calling it again appends five more entries instead of
    /// resetting the list.
    /// </summary>
    public void InitStats()
    {
        // We always have 5 sets
        for (int SetNumber = 0; SetNumber < 5; ++SetNumber)
        {
            AddNewStatsForSet(SetNumber);
        }
    }

    private void AddNewStatsForSet(int vrpSetNumber)
    {

        StatisticsSetDataNew StatsSetData = new StatisticsSetDataNew();
        StatsSetData.Pr_SetNumber = vrpSetNumber;
        Pr_StatsInSet.Add(StatsSetData);

    }

    #region Methods

    /// <summary>
    /// Each total adds one field over every stored set and gives 0 for an empty list; serve wins of
    /// 2, 0 and 3 in three sets give 5.
    /// </summary>
    public int GetAllServeWin()
    {
        int AllWin = 0;

        foreach (StatisticsSetDataNew StatsOnSet in Pr_StatsInSet)
        {
            AllWin += StatsOnSet.Pr_ServeWin;
        }

        return AllWin;
    }

    public int GetAllAttackWin()
    {
        int AllWin = 0;

        foreach (StatisticsSetDataNew StatsOnSet in Pr_StatsInSet)
        {
            AllWin += StatsOnSet.Pr_AttackWin;
        }

        return AllWin;
    }

    public int GetAllBlockWin()
    {
        int AllWin = 0;

        foreach (StatisticsSetDataNew StatsOnSet in Pr_StatsInSet)
        {
            AllWin += StatsOnSet.Pr_BlockWin;
        }

        return AllWin;
    }

    public int GetAllServeAttempt()
    {
        int AllWin = 0;

        foreach (StatisticsSetDataNew StatsOnSet in Pr_StatsInSet)
        {
            AllWin += StatsOnSet.Pr_ServeAttempt;
        }

        return AllWin;
    }
    public int GetAllBlockAttempt()
    {
        int AllWin = 0;

        foreach (StatisticsSetDataNew StatsOnSet in Pr_StatsInSet)
        {
            AllWin += StatsOnSet.Pr_BlockAttempt;
        }

        return AllWin;
    }

    public int GetAllAttackAttempt()
    {
        int AllWin = 0;

        foreach (StatisticsSetDataNew StatsOnSet in Pr_StatsInSet)
        {
            AllWin += StatsOnSet.Pr_AttackAttempt;
        }

        return AllWin;
    }

    public int GetAllOpponentError()
    {
        int AllWin = 0;

        foreach (StatisticsSetDataNew StatsOnSet in Pr_StatsInSet)
        {
            AllWin += StatsOnSet.Pr_OpponentError;
        }

        return AllWin;
    }

    /// <summary>
    /// Builds the new layout from the old array-based one, numbering each set by its array index. A
    /// null old array yields an empty list, not the five sets InitStats would create.
    /// </summary>
    public static StatisticsDataNew  Convert(StatisticsData vrpOld)
    {
        StatisticsDataNew Info = new StatisticsDataNew();
        if (vrpOld.Pr_StatsInSet != null)
            Info.Pr_StatsInSet.Clear();
        else
            Info.Pr_StatsInSet = new List<StatisticsSetDataNew>();
        for (int i = 0; vrpOld.Pr_StatsInSet != null && i < vrpOld.Pr_StatsInSet.Length; ++i)
        {
            StatisticsSetData OldSetData = vrpOld.Pr_StatsInSet[i];
            StatisticsSetDataNew NewSetInfo = StatisticsSetDataNew.Convert(OldSetData, i);
            Info.Pr_StatsInSet.Add(NewSetInfo);
        }

        return Info;
    }

    #endregion
}

[XmlRootAttribute("StatisticsSetDataNew")]
public class StatisticsSetDataNew
{
	public StatisticsSetDataNew ()
	{
	}

    /// <summary>
    /// Set index as assigned by InitStats or by Convert, starting at 0.
    /// </summary>
    [XmlElementAttribute("SetNumber")]
    public int Pr_SetNumber
    {
        get;
        set;
    }

    [XmlElementAttribute("WasPlaying")]
    public bool Pr_WasPlaying
    {
        get;
        set;
    }

    [XmlElementAttribute("Pr_AttackAttempt")]
    public int Pr_AttackAttempt
    {
        get;
        set;
    }

    [XmlElementAttribute("Pr_BlockAttempt")]
    public int Pr_BlockAttempt
    {
        get;
        set;
    }

    [XmlElementAttribute("Pr_ServeAttempt")]
    public int Pr_ServeAttempt
    {
        get;
        set;
    }
    [XmlElementAttribute("Pr_AttackWin")]
    public int Pr_AttackWin
    {
        get;
        set;
    }
    [XmlElementAttribute("Pr_BlockWin")]
    public int Pr_BlockWin
    {
        get;
        set;
    }
    [XmlElementAttribute("Pr_ServeWin")]
    public int Pr_ServeWin
    {
        get;
        set;
    }
    [XmlElementAttribute("Pr_OpponentError")]
    public int Pr_OpponentError
    {
        get;
        set;
    }

    /// <summary>
    /// Copies every counter and the played flag; the set number comes from the caller, which takes
    /// it from the position in the old array.
    /// </summary>
    public static StatisticsSetDataNew Convert(StatisticsSetData vrpOld, int vrpSetNumber)
    {
        StatisticsSetDataNew Info = new StatisticsSetDataNew();

        Info.Pr_SetNumber = vrpSetNumber;
        Info.Pr_AttackAttempt = vrpOld.Pr_AttackAttempt;
        Info.Pr_AttackWin = vrpOld.Pr_AttackWin;
        Info.Pr_BlockAttempt = vrpOld.Pr_BlockAttempt;
        Info.Pr_BlockWin = vrpOld.Pr_BlockWin;
        Info.Pr_OpponentError = vrpOld.Pr_OpponentError;
        Info.Pr_ServeAttempt = vrpOld.Pr_ServeAttempt;
        Info.Pr_ServeWin = vrpOld.Pr_ServeWin;
        Info.Pr_WasPlaying = vrpOld.Pr_WasPlaying;

        return Info;
    }
}

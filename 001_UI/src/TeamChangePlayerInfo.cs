using System;

/// <summary>
/// Informacje zawierające parametry wyjściowe i wejściowe do zmiany
/// </summary>
[Serializable]
public class TeamChangePlayerInfo
{
    public TeamChangePlayerInfo()
    {
    }

    /// <summary>
    /// Indeks gracza, który opuszcza boisko
    /// </summary>
    public int Pr_PlayerOut { get; set; }

    /// <summary>
    /// Indeks gracza, który wchodzi na boisko
    /// </summary>
    public int Pr_PlayerIn { get; set; }

    /// <summary>
    /// Zamiana z libero
    /// </summary>
    public bool Pr_LiberoChange { get; set; }

    /// <summary>
    /// Czy automatyczna zmiana, czy dozwolona przez trenera
    /// </summary>
    public bool Pr_AutomaticChange { get; set; }

    /// <summary>
    /// Czy zamiana z linii tylnej, na sygnał dozwolony
    /// </summary>
    public bool Pr_AutomaticLiberoToField { get; set; }

    /// <summary>
    /// Zmiana nie może zostać dokonana
    /// </summary>
    public bool Pr_ChangeCantBeMade { get; set; }

    /// <summary>
    /// zwraca 1 jak pierwszy jest automatyczny
    /// -1 jak drugi jest automatyczny
    /// 0 jak oba tej samej kategorii
    /// </summary>
    /// <param name="vrpSecond"></param>
    /// <returns></returns>
    public int CompareChanges(TeamChangePlayerInfo vrpSecond)
    {
        if (Pr_AutomaticChange == vrpSecond.Pr_AutomaticChange)
            return 0;

        return Pr_AutomaticChange ? 1 : -1;
    }
    /// <summary>
    /// True when both changes involve the same two players in either direction, so A-for-B matches
    /// B-for-A. The libero and automatic flags are not compared.
    /// </summary>
    public bool IsSimilarChange(TeamChangePlayerInfo vrpSecond)
    {
        return (Pr_PlayerOut == vrpSecond.Pr_PlayerIn || Pr_PlayerOut == vrpSecond.Pr_PlayerOut)
            && (Pr_PlayerIn == vrpSecond.Pr_PlayerIn || Pr_PlayerIn == vrpSecond.Pr_PlayerOut);
    }
}

/*
 * Holds one set's counters for a player: attempts and wins for attack, block and serve, opponent
 * errors, and whether the player took part. Each property is backed by a field. Every setter
 * except Pr_Empty also clears the empty flag, so Pr_Empty tells whether anything was recorded for
 * the set.
 */
using UnityEngine;
using System.Xml.Serialization;

public class StatisticsSetData
{
    public StatisticsSetData()
    {

    }

    public bool Pr_WasPlaying
    {
        get
        {
            return vrcWasPlaying;
        }
        set
        {
            // Any assignment clears the flag, even one of false or 0, so writing a default value
            // still marks the set as recorded.
            vrcEmpty = false;
            vrcWasPlaying = value;
        }
    }

    public int Pr_AttackAttempt
    {
        get
        {
            return vrcAttackAttempt;
        }
        set
        {
            vrcEmpty = false;
            vrcAttackAttempt = value;
        }
    }

    public int Pr_BlockAttempt
    {
        get
        {
            return vrcBlockAttempt;
        }
        set
        {
            vrcEmpty = false;
            vrcBlockAttempt = value;
        }
    }

    public int Pr_ServeAttempt
    {
        get
        {
            return vrcServeAttempt;
        }
        set
        {
            vrcEmpty = false;
            vrcServeAttempt = value;
        }
    }

    public int Pr_AttackWin 
    {
        get
        {
            return vrcAttackWin;
        }
        set
        {
            vrcEmpty = false;
            vrcAttackWin = value;
        }
    }

    public int Pr_BlockWin
    {
        get
        {
            return vrcBlockWin;
        }
        set
        {
            vrcEmpty = false;
            vrcBlockWin = value;
        }
    }

    public int Pr_ServeWin 
    {
        get
        {
            return vrcServeWin;
        }
        set
        {
            vrcEmpty = false;
            vrcServeWin = value;
        }
    }

    public int Pr_OpponentError
    {
        get
        {
            return vrcOpponentError;
        }
        set
        {
            vrcEmpty = false;
            vrcOpponentError = value;
        }
    }

    public bool Pr_Empty
    {
        get
        {
            return vrcEmpty;
        }
        // Setting this directly does not reset the counters; it only changes the flag.
        set
        {
            vrcEmpty = value;
        }
    }
    
    int vrcAttackAttempt;
    int vrcBlockAttempt;
    int vrcServeAttempt;
    int vrcBlockWin;
    int vrcServeWin;
    int vrcAttackWin;
    int vrcOpponentError;
    bool vrcWasPlaying;
    /// <summary>
    /// Starts true, so a new set reads as empty until its first assignment.
    /// </summary>
    bool vrcEmpty = true;
}

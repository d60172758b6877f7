/*
 * Plain holder pairing a time with a distance, set at construction and writable afterwards.
 */
using UnityEngine;

public class PlayerDefendInfo
{
    public PlayerDefendInfo(float vrpTime, float vrpDistance)
    {
        Pr_Time = vrpTime;
        Pr_Distance = vrpDistance;
    }

    public float Pr_Time { get; set; }
    public float Pr_Distance { get; set; }
} 

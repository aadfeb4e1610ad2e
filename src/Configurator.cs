using System;
using UnityEngine;

/// <summary>
/// Mood rules of one girl: the date level, the ban after a failed step and the rules of each
/// mood band.
/// </summary>
[Serializable]
public class GirlPropetries
{
    public int LevelForTryst;
    /// <summary>
    /// Ban in seconds after a failure at each step of the interaction ladder.
    /// </summary>
    public int[] BanTimes = new int[4];
    /// <summary>
    /// One entry per mood band, indexed by GameController.GirlMoodIndex.
    /// </summary>
    public MoodPropetries[] MoodPropetries;
}

[Serializable]
public class MoodPropetries
{
    /// <summary>
    /// Chance (0..1) that each step of the ladder succeeds.
    /// </summary>
    public float[] Chances = new float[4];
    /// <summary>
    /// Mood change of each step, in percent of the current mood.
    /// </summary>
    public float[] Actions = new float[4];
    public float MoodFactor = 1f;
}

/// <summary>
/// Girls' mood and date settings; sits on the GameController object.
/// </summary>
public class Configurator : MonoBehaviour
{
    [SerializeField] private GirlPropetries[] girlPropetries;
    // Hours of super mood a date needs.
    [SerializeField] private float trystTime = 4f;

    public GirlPropetries[] GirlPropetries
    {
        get { return girlPropetries; }
    }

    public float TrystTime
    {
        get { return trystTime; }
    }
}

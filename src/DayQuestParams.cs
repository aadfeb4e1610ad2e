/*
 * Serializable data describing a quest's game, task, target count and reward.
 */
using System;
using UnityEngine;

[Serializable]
public class DayQuestParams
{
    public DayQuestGame DayQuestGame = DayQuestGame.Racing;
    public DayQuestTask DayQuestTask;
    public int Count = 1;
    public int Reward = 10;
}

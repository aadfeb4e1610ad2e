using System;
using UnityEngine;
using Core;
using Random = UnityEngine.Random;

/// <summary>
/// Releases the room's reward balloons: mood balloons that turn the saved love into mood, and by
/// chance diamond and coin balloons among them.
/// </summary>
public class BaloonsController : MonoBehaviour
{
    [SerializeField] BaloonReward baloonPrefab;
    [SerializeField] Room room;
    [SerializeField] Purchaser purchaser;
    [SerializeField] Transform startPoint;
    [SerializeField] Transform finishPoint;
    [SerializeField] int maxBaloons = 10;
    [SerializeField] float chanceDiamonds = 0;
    [SerializeField] float chanceCoins = 0;

    public int CountBaloonsInScene { get; set; }

    public event Action<int> OnCreateBaloons;

    public void CheckBaloons()
    {
        // During the tutorial balloons come only at the steps that allow them.
        if (!PlayerPrefs.HasKey("TutorialCompleted") && PlayerPrefs.GetInt("TutorialCanBoomBaloons") != 1)
        {
            return;
        }
        int love = ControllerSaveLove.GetLove();
        if (love <= 0 || CountBaloonsInScene > 0)
        {
            return;
        }
        // Each mood balloon carries RewardMoodFactor love and the last one carries the rest.
        int factor = Mathf.Max(1, baloonPrefab.RewardMoodFactor);
        int count = Mathf.Clamp((love + factor - 1) / factor, 1, maxBaloons);
        GameController gameController = FindObjectOfType<GameController>();
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(baloonPrefab.gameObject, startPoint.position, Quaternion.identity);
            go.transform.SetParent(startPoint);
            BaloonReward baloon = go.GetComponent<BaloonReward>();
            baloon.Room = room;
            baloon.GameController = gameController;
            baloon.BaloonsController = this;
            baloon.Purchaser = purchaser;
            baloon.FinishTransform = finishPoint;
            baloon.BaloonRewardType = baloon.FixedType != BaloonRewardType.None ? baloon.FixedType : RewardType(i);
        }
        CountBaloonsInScene += count;
        if (OnCreateBaloons != null)
        {
            OnCreateBaloons(count);
        }
    }

    // The first balloon always carries love.
    BaloonRewardType RewardType(int index)
    {
        float value = Random.value;
        if (index > 0 && value < chanceDiamonds)
        {
            return BaloonRewardType.Diamonds;
        }
        if (index > 0 && value < chanceDiamonds + chanceCoins)
        {
            return BaloonRewardType.Coins;
        }
        return BaloonRewardType.Mood;
    }
}

using UnityEngine;
using Core;

/// <summary>
/// The time zones of each girl's day and the rooms in them; sits on the GameController object.
/// </summary>
public class RegimeConfigurator : MonoBehaviour
{
    [SerializeField] private GirlZones[] girlZones;

    public GirlZones GirlZones(int girlNumber)
    {
        return girlZones[girlNumber];
    }

    /// <summary>
    /// Index of the current girl's zone that holds the hour, -1 when none does.
    /// </summary>
    public int GetZonaNumber(float time)
    {
        GameController gameController = GetComponent<GameController>();
        Zona[] zones = GirlZones(System.Convert.ToInt32(gameController.GirlName)).Zones;

        for (int i = 0; i < zones.Length; i++)
        {
            if (time >= zones[i].TimeIn && time < zones[i].TimeOut) return i;
        }
        return -1;
    }
}

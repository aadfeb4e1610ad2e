using UnityEngine;

/// <summary>
/// Label of a day zone on the schedule: shows the icon of its zone.
/// </summary>
public class ZonaTime : MonoBehaviour
{
    [SerializeField] GameObject[] icons;

    public void SetIcon(int number)
    {
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i].SetActive(i == number);
        }
    }
}

/*
 * Keeps the device screen from dimming and keeps this object alive across scene loads.
 */
using UnityEngine;

public class SleepModeController : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
}

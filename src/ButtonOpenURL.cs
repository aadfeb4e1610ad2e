/*
 * Opens the serialized url through Application.OpenURL whenever Press is called.
 */
using UnityEngine;

public class ButtonOpenURL : MonoBehaviour
{
    [SerializeField]
    private string url = "http://unity3d.com/";

    public void Press()
    {
        Application.OpenURL(url);
    }
}

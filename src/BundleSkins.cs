using UnityEngine;
using Core;

/// <summary>
/// Puts a bought skin's graphics of the girl in the room, or her default graphics back.
/// </summary>
public class BundleSkins : MonoBehaviour
{
    void Start()
    {
        // After SkinButtonsController.Start has gathered the skin names.
        Invoke("ApplySavedSkins", 0);
    }

    /// <summary>
    /// ButtonSkin has saved skinName + "On" = 1; the skin's bundle now gives the girl's graphics.
    /// </summary>
    public void ChangeSkin(string skinName)
    {
        FindObjectOfType<LoadBundle>().LoadSkin(skinName, loaded =>
        {
            if (loaded)
            {
                UpdateRoom();
            }
        });
    }

    /// <summary>
    /// ButtonSkin has saved skinName + "On" = 0; the room's own graphics come back.
    /// </summary>
    public void SetDefaultSkin(string skinName)
    {
        UpdateRoom();
    }

    void ApplySavedSkins()
    {
        SkinButtonsController skinButtonsController = FindObjectOfType<SkinButtonsController>();
        if (skinButtonsController == null)
        {
            return;
        }
        // Loaded only: the room takes them the next time it is shown.
        foreach (var skinName in skinButtonsController.SkinNames)
        {
            if (PlayerPrefs.HasKey(skinName) && PlayerPrefs.GetInt(skinName + "On") == 1)
            {
                FindObjectOfType<LoadBundle>().LoadSkin(skinName, loaded => { });
            }
        }
    }

    void UpdateRoom()
    {
        Room room = FindObjectOfType<Room>();
        if (room != null)
        {
            room.UpdateWindow();
        }
    }
}

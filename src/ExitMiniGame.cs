/*
 * Leaves a mini-game for a scene chosen by name or build index, on Escape or OnPress. The time
 * scale is reset to 1 first, since it persists across scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitMiniGame : MonoBehaviour
{
    [SerializeField] private bool byName;
    [SerializeField] private int index = 2;
    [SerializeField] private string sceneName = "2_Rooms";

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ReturnToRoom();
        }
    }

    public void OnPress()
    {
        ReturnToRoom();
    }

    private void ReturnToRoom()
    {
        Time.timeScale = 1f;
        if (byName)
        {
            SceneManager.LoadScene(sceneName);
        }
        else
        {
            SceneManager.LoadScene(index);
        }
    }
}

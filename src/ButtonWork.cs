using UnityEngine;


public class ButtonWork : MonoBehaviour
{
    [SerializeField] string scene = "Racing";//имя сцены мини игры
    public float Factor = 1.0f;//какой фактор перемножится на элемент труда если игра будет пройдена
    
    /// <summary>
    /// Records the mini-game and its reward factor before download so the result can be applied on
    /// return.
    /// </summary>
    public void OnPress()
    {
        PlayerPrefs.SetString ("LastMiniGame", scene);
        PlayerPrefs.SetFloat ("Work", Factor);
        FindObjectOfType<Core.LoadBundle>().DownloadGame(scene);
    }
}

/*
 * On start, loads the scene in trystSceneNames at the index parsed from GameController.GirlName,
 * so the array must follow girl order.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrystSceneLoader : MonoBehaviour
{
    [SerializeField] string[] trystSceneNames;

    void Start()
    {
        Core.GameController gamecontroller = FindObjectOfType<Core.GameController>();
        string sceneName = trystSceneNames[Convert.ToInt32(gamecontroller.GirlName)];
        SceneManager.LoadScene(sceneName);
    }


}

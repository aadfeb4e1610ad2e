/*
 * Forwards a button press to StartRoom on the GameController found in the scene.
 */
using UnityEngine;


namespace Core
{
    public class ButtonStartRoom : MonoBehaviour
    {

        public void OnPress()
        {
            FindObjectOfType<GameController>().StartRoom();
        }
    }
}

/*
 * OnPress sets every listed object to the state flag, so with state true it activates them.
 */
using UnityEngine;

public class DeactivateOnPress : MonoBehaviour {

    [SerializeField]
    private GameObject[] deactiveObjects;

    [SerializeField]
    private bool state;

    public void OnPress() {
        foreach (GameObject obj in deactiveObjects) {
            obj.SetActive(state);
        }
    }
}

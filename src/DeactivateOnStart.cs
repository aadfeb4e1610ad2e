/*
 * At start, deactivates every GameObject listed in the inspector array.
 */
using UnityEngine;

public class DeactivateOnStart : MonoBehaviour {

    [SerializeField]
    private GameObject[] deactiveObjects;
    
    public void Start() {
        foreach(GameObject obj in deactiveObjects) {
            obj.SetActive(false);
        }
    }
}

/*
 * Whenever this object becomes enabled, it activates the referenced object as well.
 */
using UnityEngine;

public class EnableOtherObject : MonoBehaviour {

    [SerializeField]
    private GameObject other;

    private void OnEnable() {
        other.SetActive(true);
    }
}

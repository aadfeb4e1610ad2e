/*
 * Exposes three public UI Text fields and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class Debugger : MonoBehaviour {
    public Text Field1;
    public Text Field2;
    public Text Field3;
}

/*
 * Empty component; its Start and Update do nothing.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
    }
}

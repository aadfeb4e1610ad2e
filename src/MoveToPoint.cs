/*
 * Moves an object from StartPosition to FinishPosition over 1/moveSpeed seconds of physics time
 * with a sideways sine wobble, then destroys it.
 */
using UnityEngine;

public class MoveToPoint : MonoBehaviour
{
    float moveTime;
    public Vector3 StartPosition = Vector3.zero;
    public Vector3 FinishPosition = Vector3.zero;
    float moveSpeed = 1;

    void FixedUpdate ()
    {
        float timePath = moveTime * moveSpeed;
        // Vector2.Lerp drops z, so the object's z is set to 0 every step.
        transform.position = Vector2.Lerp(StartPosition, FinishPosition, timePath);
        // Over a path parameter from 0 to 1 the sine covers 9.42 radians, about one and a half
        // cycles, swinging up to 0.5 units left and right.
        float waveX = Mathf.Sin(timePath * 9.42f) * 0.5f;
        transform.position += Vector3.right * waveX;
        moveTime += Time.fixedDeltaTime;
        if (moveTime * moveSpeed > 1)
        {
            Destroy(gameObject);
        }
    }
}

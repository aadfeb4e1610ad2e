/*
 * Drives a mood balloon that drifts at a capped speed and bounces away from Player-tagged
 * colliders. Other code calls Boom, which waits a random 1 to 2.5 seconds and then pops it. After
 * popping, FixedUpdate carries it along a wavy path to StarsFinishTransform over two seconds and
 * destroys it.
 */
using UnityEngine;
using DG.Tweening;

public class BaloonMood : MonoBehaviour {

    [SerializeField] Rigidbody2D thisRigidbody2D;
    [SerializeField] float force = 500;
    [SerializeField] float maxSpeed;
    [SerializeField] float minBoomTime = 1;
    [SerializeField] float maxBoomTime = 2.5f;
    
    bool isBoomed;
    float boomTime;
    float boomSpeed = 0.5f;
    Vector3 startPosition = Vector3.zero;
    public Transform StarsFinishTransform;
    float startForce = 30;
    // Use this for initialization
    void Start ()
    {
        Vector2 force = new Vector2(Random.Range(-startForce, startForce), Random.Range(-startForce, startForce));
        thisRigidbody2D.AddForce(force);
    }
	

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Player")
        {
            // Velocity is the centre offset times force, so a closer hit gives a weaker push; the
            // clamp in FixedUpdate caps the result.
            thisRigidbody2D.velocity = new Vector2((transform.position.x- coll.transform.position.x) * force, (transform.position.y - coll.transform.position.y) * force);
        }
    }

    private void FixedUpdate()
    {
        float currentSpeed = thisRigidbody2D.velocity.magnitude;
        if (currentSpeed > maxSpeed)
            thisRigidbody2D.velocity = thisRigidbody2D.velocity.normalized * maxSpeed;

        //boom logic
        if (isBoomed)
        {
            // boomSpeed 0.5 makes t reach 1, the finish position, after two seconds of fixed
            // steps.
            float t = boomTime * boomSpeed;
            thisRigidbody2D.position = Vector2.Lerp(startPosition, StarsFinishTransform.position, t);
            // Adds a sideways sine offset of up to 0.8 units to the lerped position.
            Vector2 vertical = new Vector2(Mathf.Sin(t * 9.42f) * 0.8f, 0);
            thisRigidbody2D.position += vertical;
            boomTime += Time.fixedDeltaTime;

            if (boomTime * boomSpeed > 1)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// The delay is picked per call, so balloons popped together burst at staggered moments.
    /// </summary>
    public void Boom()
    {
        float bt = Random.Range(minBoomTime, maxBoomTime);
        // Invoke looks the method up by name, so renaming RealBoom breaks this call.
        Invoke("RealBoom", bt);
    }

    void RealBoom()
    {
        GetComponent<Animator>().SetTrigger("boom_trigger");
        GetComponent<AudioSource>().Play();
        // Records where the flight to the finish starts; FixedUpdate lerps from here.
        startPosition = transform.position;
        isBoomed = true;
    }



}

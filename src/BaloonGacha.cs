/*
 * Drives a clickable bonus balloon that drifts, bounces away from Player-tagged colliders and,
 * when clicked while EveryDayBonus allows a shot, spends a try, spawns a prize as its child and
 * flies to the basket. After popping, FixedUpdate moves it along a wavy line for two seconds of
 * fixed time, then destroys it.
 */
using UnityEngine;
using DG.Tweening;

public class BaloonGacha : MonoBehaviour {

    [SerializeField] Rigidbody2D thisRigidbody2D;
    [SerializeField] float force = 500;
    [SerializeField] float maxSpeed;

    bool isBoomed;
    float boomTime;
    float boomSpeed = 0.5f;
    Vector3 startPosition = Vector3.zero;
    public Transform BasketPosition;
    float startForce = 30;
    /// <summary>
    /// Set by the spawner; OnMouseDown reads its tries, shot flag, prize prefab and basket
    /// transform from it.
    /// </summary>
    [HideInInspector] public EveryDayBonus EveryDayBonus;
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
            // The push scales with the centre offset: an offset of (0.2, -0.1) with force 500
            // gives velocity (100, -50), which FixedUpdate then clamps to maxSpeed.
            thisRigidbody2D.velocity = new Vector2((transform.position.x - coll.transform.position.x) * force, (transform.position.y - coll.transform.position.y) * force);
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
            // With boomSpeed 0.5, t runs from 0 to 1 over two seconds, so the lerp ends at the
            // basket.
            float t = boomTime * boomSpeed;
            thisRigidbody2D.position = Vector2.Lerp(startPosition, BasketPosition.position, t);
            // Adds a sideways sine swing of up to 0.6 units on top of the straight path.
            Vector2 vertical = new Vector2(Mathf.Sin(t * 9.42f) * 0.6f, 0);
            thisRigidbody2D.position += vertical;
            boomTime += Time.fixedDeltaTime;

            if (boomTime * boomSpeed > 1)
            {
                Destroy(gameObject);
            }
        }
    }

    void RealBoom()
    {
        GetComponent<Animator>().SetTrigger("boom_trigger");
        GetComponent<AudioSource>().Play();
        startPosition = transform.position;
        isBoomed = true;
    }

    void OnMouseDown()
    {
        // ShootBaloon is called before the prize spawns; the prize is parented so it travels with
        // the balloon and is destroyed with it.
        if (EveryDayBonus.CountTries > 0 && EveryDayBonus.CanShoot)
        {
            EveryDayBonus.ShootBaloon();
            RealBoom();
            GameObject g = Instantiate(EveryDayBonus.PrizePrefab, transform.position, Quaternion.identity);
            BasketPosition = EveryDayBonus.BasketPosition;
            g.transform.SetParent(transform);
        }
    }
}

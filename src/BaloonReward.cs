/*
 * Drives a reward balloon that pays out mood, diamonds or coins. It pops when clicked or touched
 * by a Player-tagged collider, but only while Room reports the girl present; otherwise a touch
 * just knocks it away. A popped balloon spawns a prize sprite for diamond or coin types, flies to
 * FinishTransform over two seconds, then decrements BaloonsController's count, applies its reward
 * and destroys itself.
 */
using UnityEngine;
using DG.Tweening;
using Core;

public class BaloonReward : MonoBehaviour {

    [SerializeField] Rigidbody2D thisRigidbody2D;
    [SerializeField] GameObject prizePrefabCoins;
    [SerializeField] GameObject prizePrefabDiamond;
    [SerializeField] float force = 500;
    [SerializeField] float maxSpeed;

    bool isBoomed;
    float boomTime;
    float boomSpeed = 0.5f;
    Vector3 startPosition = Vector3.zero;
    public Transform FinishTransform;
    /// <summary>
    /// The fields below are assigned by the spawner; the balloon relies on all of them being set
    /// before it pops.
    /// </summary>
    [HideInInspector] public Room Room;
    [HideInInspector] public GameController GameController;
    [HideInInspector] public BaloonsController BaloonsController;
    [HideInInspector] public Purchaser Purchaser;
    /// <summary>
    /// Mood points moved from the saved love pool per balloon, except for the last one.
    /// </summary>
    [HideInInspector] public int RewardMoodFactor = 5;
    float startForce = 30;

    public BaloonRewardType BaloonRewardType;
    public BaloonRewardType FixedType = BaloonRewardType.None;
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
            bool girlIsHere = Room.IsGirlHere();
            // The isBoomed check stops a second contact from restarting the pop and resetting
            // startPosition mid-flight.
            if (girlIsHere && !isBoomed)
            {
                RealBoom();
            }
            else
            {
                thisRigidbody2D.velocity = new Vector2((transform.position.x- coll.transform.position.x) * force, (transform.position.y - coll.transform.position.y) * force);
            }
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
            float t = boomTime * boomSpeed;
            thisRigidbody2D.position = Vector2.Lerp(startPosition, FinishTransform.position, t);
            Vector2 vertical = new Vector2(Mathf.Sin(t * 9.42f) * 0.6f, 0);
            thisRigidbody2D.position += vertical;
            boomTime += Time.fixedDeltaTime;

            // With boomSpeed 0.5 this is true once two seconds have passed since the pop.
            if (boomTime * boomSpeed > 1)
            {
                // The counter drops before the mood check so the last balloon sees zero.
                BaloonsController.CountBaloonsInScene--;

                if (BaloonRewardType == BaloonRewardType.Mood)
                {
                    // Moves at most RewardMoodFactor from saved love to GirlMood: with love 12 and
                    // factor 5 the mood rises by 5 and love saves as 7.
                    int t2 = Mathf.Min(RewardMoodFactor, ControllerSaveLove.GetLove());
                    if(BaloonsController.CountBaloonsInScene == 0)
                    {
                        // The last balloon empties the pool: with love 7 left, mood rises by 7 and
                        // love saves as 0.
                        t2 = ControllerSaveLove.GetLove();
                        Debug.Log("Лопнул последний шарик. Настроение = " + ControllerSaveLove.GetLove());
                        Room.TrySayThanksForResourses();
                    }
                    GameController.GirlMood += t2;
                    ControllerSaveLove.SaveLove(ControllerSaveLove.GetLove() - t2);
                }
                if (BaloonRewardType == BaloonRewardType.Diamonds)
                {
                    Purchaser.Diamond += 1;
                }
                if (BaloonRewardType == BaloonRewardType.Coins)
                {
                    Purchaser.Gold += 20;
                }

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

        // Mood balloons get no prize sprite; only diamond and coin types spawn one, parented so it
        // follows the flight.
        GameObject prize = null;
        if (BaloonRewardType == BaloonRewardType.Diamonds)
        {
            prize = prizePrefabDiamond;
        }
        if (BaloonRewardType == BaloonRewardType.Coins)
        {
            prize = prizePrefabCoins;
        }
        if (prize != null)
        {
            GameObject g = Instantiate(prize, transform.position, Quaternion.identity);
            g.transform.SetParent(transform);
        }
    }

    void OnMouseDown()
    {
        // Clicks pop only under the same rule as contact pops: girl present and not yet popped.
        bool girlIsHere = Room.IsGirlHere();
        if (girlIsHere && !isBoomed)
        {
            RealBoom();
            return;
        }
    }


}

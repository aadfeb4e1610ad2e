/*
 * Animates the girl who plays the AI's moves. Step sends her IK hand controller from its current
 * spot to the tap position for a cell, and Update interpolates it there. On arrival a circle
 * prefab is spawned and the hand follows its trail for one second. ReturnIKcontroller then sends
 * the hand to a random rest point without drawing again. Independently, a repeating timer picks a
 * smile or an angry face.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace TicTacToe
{
    public class TicTacToeGirl : MonoBehaviour
    {
        [SerializeField]
        private Transform ikController;
        [SerializeField]
        private GameObject circlePrefab;
        [SerializeField]
        private float iKspeed = 1.5f;
        [SerializeField]
        private Transform[] tapPositions;
        [SerializeField]
        private Transform[] iKPositions;

        private Vector3 startICPosition = Vector3.zero;
        private Vector3 endICPosition = Vector3.zero;

        private Transform circle;
        private float betweenFromStartToEnd;

        bool isICMove = false;
        bool isICDrawCircle = false;
        /// <summary>
        /// Marks the return trip, so arriving at the rest point ends the motion instead of drawing
        /// another circle.
        /// </summary>
        bool isTaped = false;

        private void Start()
        {
            // The first emotion comes after 7 to 17 whole seconds.
            Invoke("SetEmotions", Random.Range(7, 18));
        }

        private void Update()
        {
            if (isICDrawCircle && circle != null)
            {
                // While drawing, the hand tracks the trail's transform plus endICPosition and 40
                // units to the right.
                ikController.position = endICPosition + circle.transform.position + Vector3.right * 40f;
            }
            else
            {
                if (isICMove)
                {
                    // With iKspeed 1.5 a move takes about 0.67 s; progress is clamped at 1 so the
                    // hand stops exactly on the target.
                    betweenFromStartToEnd += Time.deltaTime * iKspeed;
                    if (betweenFromStartToEnd > 1f)
                    {
                        betweenFromStartToEnd = 1f;
                        isICMove = false;

                        if (!isTaped)
                        {
                            isICDrawCircle = true;

                            GameObject newCircle = Instantiate(circlePrefab, Vector3.zero, Quaternion.identity);
                            circle = newCircle.GetComponentInChildren<TrailRenderer>().transform;

                            Invoke("ReturnIKcontroller", 1f);
                        }
                    }

                    ikController.position = Vector3.Lerp(startICPosition, endICPosition, betweenFromStartToEnd);
                }
            }
        }

        public void Tap()
        {
            GetComponent<Animator>().SetTrigger("touch_trigger 0");
        }

        public void Glance()
        {
            GetComponent<Animator>().SetTrigger("glance_trigger");
        }

        public void Blush()
        {
            GetComponent<Animator>().SetTrigger("blush_trigger");
        }

        public void Angry()
        {
            GetComponent<Animator>().SetTrigger("angry_trigger");
        }

        public void Blink()
        {
            GetComponent<Animator>().SetTrigger("blink_trigger");
        }

        public void Smile()
        {
            GetComponent<Animator>().SetTrigger("smile_trigger");
        }

        public void Step(int y, int x)
        {
            isTaped = false;
            isICDrawCircle = false;
            // tapPositions is row-major with four entries per row, so it needs sixteen entries;
            // row 2, column 1 uses index 9.
            MoveIKcontroller(tapPositions[y * 4 + x].position);

            GetComponent<Animator>().SetBool("draw", true);
        }

        private void MoveIKcontroller(Vector3 pos)
        {
            isICMove = true;
            betweenFromStartToEnd = 0f;

            // Starting from the current position lets a return begin wherever circle-tracking left
            // the hand.
            startICPosition = ikController.position;
            endICPosition = pos;
        }

        private void ReturnIKcontroller()
        {
            isTaped = true;
            isICDrawCircle = false;

            MoveIKcontroller(iKPositions[Random.Range(0, iKPositions.Length)].position);

            GetComponent<Animator>().SetBool("draw", false);
        }

        private void SetEmotions()
        {
            // A value below 0.5 smiles, above 0.5 turns angry and exactly 0.5 does nothing. The
            // next emotion comes 5 to 13 whole seconds later, because the integer Range excludes
            // its maximum.
            float value = UnityEngine.Random.value;


            if (value < 0.5f)
            {
                Smile();
            }
            if (value > 0.5f)
            {
                Angry();
            }

            Invoke("SetEmotions", Random.Range(5, 14));
        }
    }
}

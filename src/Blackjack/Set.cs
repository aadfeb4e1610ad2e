/*
 * Keeps the Animator's "wear_int" parameter in step with the public State by checking each frame
 * for a change. It also sets the parameter again 0.1 seconds after each enable.
 */
using UnityEngine;

namespace Blackjack
{
    public class Set : MonoBehaviour
    {
        Animator thisAnimator;
        public int State;
        int previousState;

        void SetState()
        {
            thisAnimator.SetInteger("wear_int", State);
        }

        void Awake()
        {
            thisAnimator = GetComponent<Animator>();
        }

        void OnEnable()
        {
            Invoke("AfterOnEnable", 0.1f);
        }

        void AfterOnEnable()
        {
            thisAnimator.SetInteger("wear_int", State);
        }

        void Update()
        {
            if (State != previousState)
            {
                SetState();
            }
            // Stored after the check, so a new value is pushed once, in the frame it first
            // appears.
            previousState = State;
        }
    }
}

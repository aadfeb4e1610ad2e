/*
 * Serializable tutorial step data: an arrow anchor, a mood bonus and an active flag defaulting to
 * true.
 */
using UnityEngine;

namespace Core
{
    [System.Serializable]
    public class TutorialStep
    {
        public Transform ArrowPosition;
        public int AddMood;
        public bool Active = true;
    }
}

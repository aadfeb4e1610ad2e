using System;

namespace Sushi
{
    /// <summary>
    /// One level of the memory game.
    /// </summary>
    [Serializable]
    public class Difficulty
    {
        // seconds the dishes stay open at the start of the level
        public float showTimeout;
        public int availablePenalties;
        // pairs of dishes on the level
        public int dishes;
        public int reward;
    }
}

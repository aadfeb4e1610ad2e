using System;
using UnityEngine;

namespace Blackjack
{
    /// <summary>
    /// One rank of the deck: its points and its face in each of the four suits.
    /// </summary>
    [Serializable]
    public class CardSprites
    {
        [SerializeField] private int points;
        [SerializeField] private Sprite[] sprites = new Sprite[4];

        public int Points
        {
            get { return points; }
        }

        public Sprite[] Sprites
        {
            get { return sprites; }
        }
    }
}

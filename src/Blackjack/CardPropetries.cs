using UnityEngine;

namespace Blackjack
{
    /// <summary>
    /// One card drawn from the deck: its face and its points.
    /// </summary>
    public class CardPropetries
    {
        public Sprite Sprite;
        public int Points;
    }
}

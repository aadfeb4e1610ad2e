using System;
using UnityEngine;

namespace Blackjack
{
    /// <summary>
    /// Settings of the card game, shared by the controller and every dealt card.
    /// </summary>
    [Serializable]
    public class Config
    {
        /// <summary>
        /// Card flights per second: a card reaches its place 1 / CardSpeed seconds after the deal.
        /// </summary>
        [SerializeField] private float cardSpeed;
        [SerializeField] private int girlsCoins;
        [SerializeField] private int maximumBid;

        public float CardSpeed
        {
            get { return cardSpeed; }
        }

        public int GirlsCoins
        {
            get { return girlsCoins; }
        }

        public int MaximumBid
        {
            get { return maximumBid; }
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace Blackjack
{
    /// <summary>
    /// The bet pile. Bet is the player's stake; once dealt, the girl puts the same amount beside it,
    /// so the pile holds twice the bet: a win pays the player Bet * 2, a loss gives her Bet * 2,
    /// a draw returns Bet to each.
    /// </summary>
    public class Coins : MonoBehaviour
    {
        [SerializeField] private Controller controller;
        [SerializeField] private GameObject buttonMaximum;
        [SerializeField] private Text betIndicator;

        int bet;
        int girlBet;

        public int Bet
        {
            get { return bet; }
        }

        /// <summary>
        /// Moves a stake from the player's coins to the pile.
        /// </summary>
        public void AddCoins(int value)
        {
            controller.YouCoins -= value;
            bet += value;
            ShowPile();
        }

        /// <summary>
        /// The girl matches the player's stake from her coins.
        /// </summary>
        public void MakeGirlBid()
        {
            int value = bet - girlBet;
            if (value <= 0) return;

            controller.GirlCoins -= value;
            girlBet += value;
            ShowPile();
        }

        /// <summary>
        /// Empties the pile after the round is settled and brings back the max-bet button for the next bet.
        /// </summary>
        public void Clear()
        {
            bet = 0;
            girlBet = 0;
            ShowPile();
            ShowMaximum(true);
        }

        public void ShowMaximum(bool show)
        {
            if (buttonMaximum != null) buttonMaximum.SetActive(show);
        }

        void ShowPile()
        {
            if (betIndicator != null) betIndicator.text = (bet + girlBet).ToString();
        }
    }
}

using System;
using UnityEngine;

namespace TicTacToe
{
    /// <summary>
    /// One row of the field: its four cells from left to right.
    /// </summary>
    [Serializable]
    public class ToeField
    {
        [SerializeField] private Place[] placeLine = new Place[4];

        public Place[] PlaceLine
        {
            get { return placeLine; }
        }
    }
}

using UnityEngine;

namespace TicTacToe
{
    /// <summary>
    /// One cell of the field. A click on a free cell, while the field lets the player step,
    /// puts the player's mark there.
    /// </summary>
    public class Place : MonoBehaviour
    {
        [SerializeField] private TicTacToeField field;
        [SerializeField] private State state;

        public State State
        {
            get { return state; }
            set { state = value; }
        }

        void OnMouseDown()
        {
            if (state != State.Free || !field.CanStep || field.IsGameOver) return;

            // Step reads the cell's state, so it is marked first.
            state = State.Tic;
            field.Step(this);
        }
    }
}

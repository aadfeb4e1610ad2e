namespace TicTacToe
{
    /// <summary>
    /// What a cell holds: nothing, the player's mark or the girl's mark.
    /// </summary>
    public enum State
    {
        Free,
        Tic,
        Tac
    }
}

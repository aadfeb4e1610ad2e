/*
 * Runs a 4x4 tic-tac-toe game in which the player places Tic and a simple AI answers with Tac.
 * Step draws the player's mark, checks every row, column and both diagonals for four Tic, and
 * schedules StepAI unless the game has ended. StepAI reuses the same check methods with isAiStep
 * set, so a line holding three of one mark and one free cell picks the AI's target, and otherwise
 * the AI falls back to a random free cell. Results are delayed with Invoke: a finish line appears
 * after 1.3 s and the win, lose or draw panel after 2 s, with love points saved on a win or a
 * draw. When a TicTacToeGirl is assigned, she animates each AI move and the circle appears after
 * her reach.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace TicTacToe
{
    public class TicTacToeField : MonoBehaviour
    {
        [SerializeField]
        private GameObject ticPrefab;
        [SerializeField]
        private GameObject tacPrefab;

        [SerializeField]
        private GameObject finishLineHorPrefab;
        [SerializeField]
        private GameObject finishLineVerPrefab;
        [SerializeField]
        private GameObject finishLineDiagDownPrefab;
        [SerializeField]
        private GameObject finishLineDiagUpPrefab;

        [SerializeField]
        private GameObject winUI;
        [SerializeField]
        private GameObject loseUI;
        [SerializeField]
        private GameObject bothUI;
        [SerializeField]
        private Text addLoveIndicatorWin;
        [SerializeField]
        private Text addLoveIndicatorBoth;

        [HideInInspector]
        public bool CanStep = true;

        /// <summary>
        /// Four rows, each with a PlaceLine of four Places, indexed as
        /// ToeFields[row].PlaceLine[column], which matches y and x below.
        /// </summary>
        [SerializeField]
        private ToeField[] ToeFields = new ToeField[4];

        [HideInInspector]
        public bool IsGameOver = false;

        /// <summary>
        /// True while no AI target has been chosen in the current scan; a check that picks a cell
        /// clears it, and the later three-Tac checks then act only on that same cell.
        /// </summary>
        private bool randomPlace = true;

        /// <summary>
        /// The row's y coordinate or the column's x coordinate of the completed line, read by
        /// WinHorizontal or WinVertical.
        /// </summary>
        private float winPos;

        /// <summary>
        /// Target cell for the AI, with x as the column and y as the row; the check methods write
        /// it and MakeStep reads it.
        /// </summary>
        private int x, y;
        /// <summary>
        /// Gates the three-in-a-line branches so they choose targets only during StepAI and never
        /// during the player's Step.
        /// </summary>
        private bool isAiStep;
        [SerializeField]
        private int addLoveForWin = 3;

        /// <summary>
        /// AI moves made since Restart. The player moves first, so after the eighth AI move all
        /// sixteen cells are filled.
        /// </summary>
        private int numStep = 0;

        [SerializeField]
        private TicTacToeGirl ticTacToeGirl;
        /// <summary>
        /// Cell of the last AI move, kept for DrawCircle, which runs half a second later.
        /// </summary>
        private int xPosMemory, yPosMemory;

        /// <summary>
        /// Draws the player's mark at place and then scans every line for four Tic; because
        /// isAiStep is false here, the scans cannot pick AI targets.
        /// </summary>
        public void Step(Place place)
        {
            isAiStep = false;

            Instantiate(ticPrefab, place.transform.position, Quaternion.identity);

            for (int i = 0; i < 4; i++)
            {
                CheckLine(i);
            }

            for (int i = 0; i < 4; i++)
            {
                CheckColumn(i);
            }

            CheckDownDiagonal();
            CheckUpDiagonal();

            // Resets the target flag before the AI turn; the AI waits 0.6 s when the girl is
            // present and 1.1 s otherwise.
            randomPlace = true;
            if (!IsGameOver)
            {
                if (ticTacToeGirl != null)
                {
                    Invoke("StepAI", 0.6f);
                }
                else
                {
                    Invoke("StepAI", 1.1f);
                }
            }
        }

        private void StepAI()
        {
            isAiStep = true;

            // The first match picks the target: rows come first, then columns, then the down
            // diagonal, then the up diagonal, and blocking and winning get the same priority. The
            // checks go on until a win, so a block that also completes three Tac wins.
            randomPlace = true;
            for (int i = 0; i < 4; i++)
            {
                if (!IsGameOver)
                {
                    CheckLine(i);
                }
            }

            for (int i = 0; i < 4; i++)
            {
                if (!IsGameOver)
                {
                    CheckColumn(i);
                }
            }
            if (!IsGameOver)
            {
                CheckDownDiagonal();
            }
            if (!IsGameOver)
            {
                CheckUpDiagonal();
            }

            // No line offered a target, so cells are drawn at random until a Free one turns up.
            bool isStep = false;
            if (randomPlace)
            {
                while (!isStep)
                {
                    x = Random.Range(0, 4);
                    y = Random.Range(0, 4);

                    if (ToeFields[y].PlaceLine[x].State == State.Free)
                    {
                        Debug.LogWarning("Random step");

                        MakeStep(x, y);

                        isStep = true;
                    }
                }
            }
            else
            {
                // x and y still hold the target that a check method set during the scan above.
                Debug.LogWarning("Fill 3 step");
                MakeStep(x, y);
            }

            numStep++;

            // With the board full after eight AI moves, the lines are scanned once more, and the
            // draw panel opens after 1.3 s unless that scan ends the game.
            if (numStep == 8)
            {
                for (int i = 0; i < 4; i++)
                {
                    CheckLine(i);
                }

                for (int i = 0; i < 4; i++)
                {
                    CheckColumn(i);
                }
                CheckDownDiagonal();
                CheckUpDiagonal();

                if (!IsGameOver)
                {
                    Invoke("ShowBothUI", 1.3f);
                }
            }
        }

        /// <summary>
        /// Marks the cell Tac at once so later scans see it. The visible circle appears now, or
        /// with the girl after her 0.5 s reach.
        /// </summary>
        private void MakeStep(int xPos, int yPos)
        {
            xPosMemory = xPos;
            yPosMemory = yPos;

            ToeFields[y].PlaceLine[x].State = State.Tac;
            if (ticTacToeGirl != null)
            {
                // The girl's Step takes the row first and then the column.
                ticTacToeGirl.Step(yPos, xPos);

                Invoke("DrawCircle", 0.5f);
            }
            else
            {
                Instantiate(tacPrefab, ToeFields[yPosMemory].PlaceLine[xPosMemory].transform.position, Quaternion.identity);
            }
        }

        private void DrawCircle()
        {
            Instantiate(tacPrefab, ToeFields[yPosMemory].PlaceLine[xPosMemory].transform.position, Quaternion.identity);
        }

        /// <summary>
        /// Counts Tic, Tac and Free cells in one row and acts on three cases. Three Tic with the
        /// fourth cell free becomes the AI's blocking target. Three Tac with the fourth cell free
        /// becomes its winning move and ends the game as a loss. Four Tic ends the game as a player
        /// win.
        /// </summary>
        private void CheckLine(int line)
        {
            int ticNumber = 0;
            int tacNumber = 0;
            // Last free index seen. In a four-cell line holding three of one mark, the fourth cell
            // is either the other mark or free, so any value other than -1 means it is free.
            int freePlaceLine = -1;

            int index = 0;
            foreach (Place place in ToeFields[line].PlaceLine)
            {
                if (place.State == State.Tic)
                {
                    ticNumber++;
                }
                if (place.State == State.Tac)
                {
                    tacNumber++;
                }

                if (place.State == State.Free)
                {
                    freePlaceLine = index;
                }

                index++;
            }

            if (ticNumber == 3 && freePlaceLine != -1 && isAiStep && randomPlace)
            {
                x = freePlaceLine;
                y = line;
                randomPlace = false;
            }

            // The loss is scheduled here before the mark exists, because StepAI goes on to place
            // it at x, y right after the scan.
            if (tacNumber == 3 && freePlaceLine != -1 && isAiStep && (randomPlace || x == freePlaceLine && y == line))
            {
                x = freePlaceLine;
                y = line;
                randomPlace = false;

                // Takes the row's y coordinate from its first place, so the horizontal line is
                // drawn across that row.
                winPos = ToeFields[line].PlaceLine[0].transform.position.y;
                Invoke("WinHorizontal", 1.3f);

                IsGameOver = true;
                Invoke("ShowLoseUI", 2f);
            }

            if (ticNumber == 4)
            {
                winPos = ToeFields[line].PlaceLine[0].transform.position.y;
                Invoke("WinHorizontal", 1.3f);

                // Tested before IsGameOver is set, so only the first four-Tic line found opens the
                // win panel and adds love.
                if (!IsGameOver) Invoke("ShowWinUI", 2f);
                IsGameOver = true;
            }
        }

        /// <summary>
        /// Follows the same rules as CheckLine, walking every row of one column; the target's x is
        /// the column and y is the free row.
        /// </summary>
        private void CheckColumn(int column)
        {
            int ticNumber = 0;
            int tacNumber = 0;
            int freePlaceColumn = -1;

            for (int i = 0; i < 4; i++)
            {
                if (ToeFields[i].PlaceLine[column].State == State.Tic)
                {
                    ticNumber++;
                }
                if (ToeFields[i].PlaceLine[column].State == State.Tac)
                {
                    tacNumber++;
                }
                if (ToeFields[i].PlaceLine[column].State == State.Free)
                {
                    freePlaceColumn = i;
                }
            }

            if (ticNumber == 3 && freePlaceColumn != -1 && isAiStep && randomPlace)
            {
                x = column;
                y = freePlaceColumn;
                randomPlace = false;
            }

            if (tacNumber == 3 && freePlaceColumn != -1 && isAiStep && (randomPlace || x == column && y == freePlaceColumn))
            {
                x = column;
                y = freePlaceColumn;
                randomPlace = false;

                // Takes the column's x coordinate from its top place for the vertical line.
                winPos = ToeFields[0].PlaceLine[column].transform.position.x;
                Invoke("WinVertical", 1.3f);

                IsGameOver = true;
                Invoke("ShowLoseUI", 2f);
            }

            if (ticNumber == 4)
            {
                winPos = ToeFields[0].PlaceLine[column].transform.position.x;
                Invoke("WinVertical", 1.3f);

                if (!IsGameOver) Invoke("ShowWinUI", 2f);
                IsGameOver = true;
            }
        }

        /// <summary>
        /// Walks the cells (i, i) from the top left, so a free index i gives the target x = y = i.
        /// </summary>
        private void CheckDownDiagonal()
        {
            int ticNumber = 0;
            int tacNumber = 0;
            int freePlaceLine = -1;

            for (int i = 0; i < 4; i++)
            {
                if (ToeFields[i].PlaceLine[i].State == State.Tic)
                {
                    ticNumber++;
                }
                if (ToeFields[i].PlaceLine[i].State == State.Tac)
                {
                    tacNumber++;
                }

                if (ToeFields[i].PlaceLine[i].State == State.Free)
                {
                    freePlaceLine = i;
                }
            }

            if (ticNumber == 3 && freePlaceLine != -1 && isAiStep && randomPlace)
            {
                x = freePlaceLine;
                y = freePlaceLine;
                randomPlace = false;
            }

            if (tacNumber == 3 && freePlaceLine != -1 && isAiStep && (randomPlace || x == freePlaceLine && y == freePlaceLine))
            {
                x = freePlaceLine;
                y = freePlaceLine;
                randomPlace = false;

                Invoke("WinDiagonalDown", 1.3f);

                IsGameOver = true;
                Invoke("ShowLoseUI", 2f);
            }

            if (ticNumber == 4)
            {
                Invoke("WinDiagonalDown", 1.3f);

                if (!IsGameOver) Invoke("ShowWinUI", 2f);
                IsGameOver = true;
            }
        }

        /// <summary>
        /// Walks row i at column 3 - i, so free row 1, for example, gives the target x = 2, y = 1.
        /// </summary>
        private void CheckUpDiagonal()
        {
            int ticNumber = 0;
            int tacNumber = 0;
            int freePlaceLine = -1;

            for (int i = 0; i < 4; i++)
            {
                if (ToeFields[i].PlaceLine[3 - i].State == State.Tic)
                {
                    ticNumber++;
                }
                if (ToeFields[i].PlaceLine[3 - i].State == State.Tac)
                {
                    tacNumber++;
                }

                if (ToeFields[i].PlaceLine[3 - i].State == State.Free)
                {
                    freePlaceLine = i;
                }
            }

            if (ticNumber == 3 && freePlaceLine != -1 && isAiStep && randomPlace)
            {
                x = 3 - freePlaceLine;
                y = freePlaceLine;
                randomPlace = false;
            }

            if (tacNumber == 3 && freePlaceLine != -1 && isAiStep && (randomPlace || x == 3 - freePlaceLine && y == freePlaceLine))
            {
                x = 3 - freePlaceLine;
                y = freePlaceLine;
                randomPlace = false;

                Invoke("WinDiagonalUp", 1.3f);

                IsGameOver = true;
                Invoke("ShowLoseUI", 2f);
            }

            if (ticNumber == 4)
            {
                Invoke("WinDiagonalUp", 1.3f);

                if (!IsGameOver) Invoke("ShowWinUI", 2f);
                IsGameOver = true;
            }
        }
        /// <summary>
        /// The line is centred on the field's x at the stored row height; the diagonal lines need
        /// no stored position and use the field's own position.
        /// </summary>
        private void WinHorizontal()
        {
            Vector3 finishPos = new Vector3(transform.position.x, winPos, 0f);
            Instantiate(finishLineHorPrefab, finishPos, Quaternion.identity);
        }

        private void WinVertical()
        {
            Vector3 finishPos = new Vector3(winPos, transform.position.y, 0f);
            Instantiate(finishLineVerPrefab, finishPos, Quaternion.identity);
        }

        private void WinDiagonalDown()
        {
            Instantiate(finishLineDiagDownPrefab, transform.position, Quaternion.identity);
        }

        private void WinDiagonalUp()
        {
            Instantiate(finishLineDiagUpPrefab, transform.position, Quaternion.identity);
        }

        /// <summary>
        /// Adds addLoveForWin, 3 by default, to the saved love, so 10 becomes 13, and the label
        /// shows the new total rather than the gain.
        /// </summary>
        private void ShowWinUI()
        {
            winUI.SetActive(true);

            int love = ControllerSaveLove.GetLove() + addLoveForWin;
            ControllerSaveLove.SaveLove(love);
            addLoveIndicatorWin.text = love.ToString();

            if (ticTacToeGirl != null)
            {
                ticTacToeGirl.Blink();

                Debug.LogWarning("TicTacToeGirl - win");
            }

            Debug.LogWarning("TicTacToeOld - win");
        }

        private void ShowLoseUI()
        {
            loseUI.SetActive(true);

            if (ticTacToeGirl != null)
            {
                ticTacToeGirl.Blink();

                Debug.LogWarning("TicTacToeGirl - lose");
            }
            else
            {
                Debug.LogWarning("TicTacToeOld - lose");
            }
        }

        private void ShowBothUI()
        {
            bothUI.SetActive(true);

            // A draw adds one love point, while a loss adds none.
            int love = ControllerSaveLove.GetLove() + 1;
            ControllerSaveLove.SaveLove(love);
            addLoveIndicatorBoth.text = love.ToString();

            if (ticTacToeGirl != null)
            {
                ticTacToeGirl.Blink();

                Debug.LogWarning("TicTacToeGirl - both");
            }
            else
            {
                Debug.LogWarning("TicTacToeOld - both");
            }
        }

        /// <summary>
        /// Destroys every TextureScale object in the scene, frees every Place and resets the game
        /// state, so the next Step starts a fresh game with the AI move count at zero.
        /// </summary>
        public void Restart()
        {
            TextureScale[] textureScales = FindObjectsOfType<TextureScale>();
            foreach (TextureScale item in textureScales)
            {
                Destroy(item.gameObject);
            }

            Place[] places = FindObjectsOfType<Place>();
            foreach (Place item in places)
            {
                item.State = State.Free;
            }


            IsGameOver = false;

            randomPlace = true;

            numStep = 0;
        }
    }
}

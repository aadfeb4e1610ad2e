/*
 * Runs one blackjack round at a time against the girl. Bet buttons add to the pot through coins;
 * Deal clears the deck grid and uses timed Invoke calls to deal two cards each, the girl's first
 * face down. Each card's points arrive through AddScoreYou or AddScoreGirl after a delay, and
 * those coroutines also enable buttons and, once the player stands, run the girl's draws and pick
 * Win, Lose or Draw. Payouts move the pot into the player's gold, which is kept in PlayerPrefs, or
 * into GirlCoins, which Girl saves and restores.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Core;
using System;
using UnityEngine.Purchasing;

using UnityEngine.Analytics;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;

namespace Blackjack
{
    public class Controller : MonoBehaviour
    {
        /// <summary>
        /// Supplies card speed, the girl's starting coins and the maximum bid, and is handed to
        /// each card.
        /// </summary>
        [SerializeField] Config config;
        [SerializeField] GameObject card;
        [SerializeField] Coins coins;
        [SerializeField] Girl girl;
        [SerializeField] Transform deckTransform;//перемешанная колода
        [SerializeField] Text girlScoreIndicator;
        [SerializeField] Text youScoreIndicator;
        [SerializeField] Text girlsCoinsIndicator;
        [SerializeField] Text youCoinsIndicator;

        /// <summary>
        /// Slot arrays are indexed by girlStep and youStep, so their lengths cap how many cards
        /// each side can hold.
        /// </summary>
        [SerializeField] Transform[] girlCardPositions;
        [SerializeField] Transform[] youCardPositions;

        [SerializeField] Button buttonHit;
        [SerializeField] Button buttonStand;
        [SerializeField] Button buttonBet1;
        [SerializeField] Button buttonBet5;
        [SerializeField] Button buttonBet20;
        [SerializeField] Button buttonDeal;

        [SerializeField] GameObject windowWin;
        [SerializeField] GameObject windowLose;
        [SerializeField] GameObject windowDraw;

        int girlScore;
        int youScore;
        int youCoins;
        /// <summary>
        /// One entry per rank, read as [rank].Sprites[suit], with Points giving that rank's value;
        /// an ace must carry 11 for the ace counting to work.
        /// </summary>
        [SerializeField] CardSprites[] CardSprites = new CardSprites[13];
        /// <summary>
        /// True marks a card already dealt this round, indexed [rank, suit].
        /// </summary>
        bool[,] coloda = new bool[13, 4];
        /// <summary>
        /// The face-down card's points are held here and only scored in PressStand.
        /// </summary>
        int pointsForGirlFirstCard;
        Card girlFirstCard;
        int girlCoins = 100;
        int youStep = 1;//шаг текущего игрока
        int girlStep = 1;
        bool yourStepComplete;
        /// <summary>
        /// Each dealt card takes the next sorting order so later cards draw on top.
        /// </summary>
        int cardLayer = 200;

        /// <summary>
        /// Count of aces still counted as 11 that can still drop to 1.
        /// </summary>
        [SerializeField] int youAce;
        [SerializeField] int girlAce;

        /// <summary>
        /// Gold is stored three times: once plainly and twice through different linear encodings.
        /// </summary>
        public int YouCoins
        {
            get
            {
                if (PlayerPrefs.HasKey("Gold"))
                {
                    float dPrefs = PlayerPrefs.GetInt("Gold");
                    // The two encoded keys are decoded and each compared with the plain Gold key;
                    // a mismatch only logs a warning.
                    float dLastPlaceId = (PlayerPrefs.GetInt("LastPlaceId") - 1861f) / 12f;
                    float dCurrentPlaceId = (PlayerPrefs.GetInt("CurrentPlaceId") - 1961f) / 14f;
                    if (Mathf.Abs(dPrefs - dLastPlaceId) > 0.001f || Mathf.Abs(dPrefs - dCurrentPlaceId) > 0.001f)
                    {
                        // On either branch the value returned is decoded from LastPlaceId, not
                        // read from Gold.
                        youCoins = (PlayerPrefs.GetInt("LastPlaceId") - 1861) / 12;
                        Debug.LogWarning("Gold was chitering! Blackjack Controller");
                        Debug.LogWarning($"Gold was chitering. On Blackjack Controller: \n Time: {DateTime.Now} Gold = {youCoins
                           }; PrefsGold = {PlayerPrefs.GetInt("Gold")}; LastPlaceId = {PlayerPrefs.GetInt("LastPlaceId")
                           }; CurrentPlaceId = {PlayerPrefs.GetInt("CurrentPlaceId")}"
                           );
                    }
                    else youCoins = (PlayerPrefs.GetInt("LastPlaceId") - 1861) / 12;
                }
                return youCoins;

                
            }

            // Writes all three keys together: 10 gold stores LastPlaceId 1981 and CurrentPlaceId
            // 2101.
            set
            {
                youCoins = value;
                youCoinsIndicator.text = youCoins.ToString();
                PlayerPrefs.SetInt("Gold", youCoins);
                PlayerPrefs.SetInt("LastPlaceId", youCoins * 12 + 1861);
                PlayerPrefs.SetInt("CurrentPlaceId", youCoins * 14 + 1961);

            }
        }
        int GirlScore
        {
            get
            {
                return girlScore;
            }

            set
            {
                girlScore = value;
                girlScoreIndicator.text = girlScore.ToString("f0");
            }
        }

        int YouScore
        {
            get
            {
                return youScore;
            }

            set
            {
                youScore = value;
                youScoreIndicator.text = youScore.ToString("f0");
            }
        }

        public int GirlCoins
        {
            get
            {
                return girlCoins;
            }

            set
            {
                girlCoins = value;
                girlsCoinsIndicator.text = girlCoins.ToString();
            }
        }

        /// <summary>
        /// Applies a card's points after _time seconds, then re-enables Hit and Stand or ends the
        /// round on a bust.
        /// </summary>
        IEnumerator AddScoreYou(int _score, float _time)
        {
            yield return new WaitForSeconds(_time);
            // Only an 11-point card counts as an ace.
            if (_score == 11) youAce++;
            YouScore += _score;

            //если ты взял туз и перебор то вычитаем 10 (он теперь ) значение и вычитаем 1 туз (уже разыгран)
            if (YouScore > 21 && youAce > 0) { YouScore -= 10; youAce--; }


            // Hit is re-enabled only after the player has actually hit, and only while slots
            // remain, so the next hit's youStep still indexes the slot array.
            if (youStep > 1 && YouScore <= 21 && youStep < youCardPositions.Length - 1)//разрешаем брать карту если сумма меньше 21 и открыты края карт
            {
                buttonHit.interactable = true;
            }

            // Stand waits for the hit card's score; a bust disables it again in Lose.
            buttonStand.interactable = true;
            if (YouScore > 21) Lose();
        }

        /// <summary>
        /// Before the player stands this only records points; afterwards each call decides whether
        /// she draws again or the round ends.
        /// </summary>
        IEnumerator AddScoreGirl(int _score, float _time)
        {
            yield return new WaitForSeconds(_time);
            if (_score == 11) girlAce++;
            GirlScore += _score;

            //если ты взял туз и перебор то вычитаем 10 (он теперь ) значение и вычитаем 1 туз (уже разыгран)
            if (GirlScore > 21 && girlAce > 0) { GirlScore -= 10; girlAce--; }

            if (yourStepComplete)//ход соперника если ты уже закончил ход
            {
                // She keeps drawing while she trails the player and has card slots left, as the
                // player's slots are capped.
                if (girlStep < girlCardPositions.Length - 1 && GirlScore < YouScore && GirlScore < 21) GirlStep();
                else
                {
                    // Player scores above 21 end in Lose earlier, so here YouScore is at most 21.
                    if (GirlScore > 21) Win();
                    else
                    {
                        if (GirlScore > YouScore) Lose();

                        if (GirlScore < YouScore) Win();//игрок взял больше

                        // On a tie below 17 she draws again while slots remain: at 15 to 15 she
                        // takes another card, at 18 to 18 it is a draw.
                        if (GirlScore == YouScore)
                        {
                            if (GirlScore < 17 && girlStep < girlCardPositions.Length - 1) GirlStep();
                            else Draw();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Reads YouCoins and writes it back, so the getter's check runs and the setter refreshes
        /// the text and rewrites all three keys.
        /// </summary>
        void Start()
        {
            Core.GameController gameController = FindObjectOfType<GameController>();
            GirlCoins = config.GirlsCoins;
            YouCoins = YouCoins;

            // Restores the girl's outfit state and coins if the last exit was under an hour ago;
            // exit time is seconds since a fixed epoch.
            int girlState = PlayerPrefs.GetInt("TrystGirlState");
            int exitTime = gameController.ConvertPlayerPrefs("TrystExitTime");
            int currentTime = (int)(System.DateTime.UtcNow - new System.DateTime(2018, 1, 1)).TotalSeconds;
            int delta = currentTime - exitTime;

            if (delta < 60 * 60)
            {
                if (girlState > 0)
                {
                    girl.GetComponent<Animator>().SetInteger("State", girlState);
                }
                GirlCoins = PlayerPrefs.GetInt("TrystGirlCoins");
            }

            SetBetButtons();
        }

        /// <summary>
        /// Dealing is spread over 2.5 seconds so each card's flight and score land in turn.
        /// </summary>
        void StartGame()
        {
            //очищаем игровое поле
            for (int i = 0; i < 13; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    coloda[i, j] = false;
                }
            }

            buttonBet1.gameObject.SetActive(false);
            buttonBet5.gameObject.SetActive(false);
            buttonBet20.gameObject.SetActive(false);
            buttonDeal.gameObject.SetActive(false);
            girlScoreIndicator.gameObject.SetActive(true);
            youScoreIndicator.gameObject.SetActive(true);
            coins.ShowMaximum(false);

            coins.MakeGirlBid();

            // Invoke finds these methods by name, so renaming them breaks dealing.
            Invoke("GiveYouFirstCard", 0.5f);
            Invoke("GiveGirlFirstCard", 1f);
            Invoke("GiveYouSecondCard", 1.5f);
            Invoke("GiveGirlSecondCard", 2f);
            Invoke("EnableButtons", 2.5f);
        }

        void GiveYouFirstCard()
        {
            // Each read of cardPropetries draws a new card, so it is read once and reused.
            CardPropetries _cardPropetries =  cardPropetries;
            StartCoroutine(AddScoreYou(_cardPropetries.Points, 1 / config.CardSpeed));
            GiveCard(_cardPropetries.Sprite, youCardPositions[0].position, true);
        }
        /// <summary>
        /// No score coroutine here; these points wait in pointsForGirlFirstCard until Stand.
        /// </summary>
        void GiveGirlFirstCard()
        {
            CardPropetries _cardPropetries = cardPropetries;
            pointsForGirlFirstCard = _cardPropetries.Points;
            GameObject g = GiveCard(_cardPropetries.Sprite, girlCardPositions[0].position, false);
            girlFirstCard = g.GetComponent<Card>();
        }
        void GiveYouSecondCard()
        {
            CardPropetries _cardPropetries = cardPropetries;
            StartCoroutine(AddScoreYou(_cardPropetries.Points, 1 / config.CardSpeed));
            GiveCard(_cardPropetries.Sprite, youCardPositions[1].position, true);
        }
        void GiveGirlSecondCard()
        {
            CardPropetries _cardPropetries = cardPropetries;
            StartCoroutine( AddScoreGirl(_cardPropetries.Points, 1 / config.CardSpeed));
            GiveCard(_cardPropetries.Sprite, girlCardPositions[1].position, true);
        }
        void OpenGirlFirstCard()
        {
            girlFirstCard.Rotate();
        }

        /// <summary>
        /// Spawns a card at the deck point with the next sorting layer and the given sprite, target
        /// and face-up flag.
        /// </summary>
        GameObject GiveCard(Sprite _sprite, Vector3 _finishPosition, bool _open)
        {
            //инстанцируем каргу на позиции крупье (точка deckTransform)
            GameObject c = Instantiate(card, deckTransform.position, Quaternion.identity);
            c.GetComponent<SpriteRenderer>().sortingOrder = cardLayer;
            cardLayer++;
            c.GetComponent<Card>().CardSprite = _sprite;
            c.GetComponent<Card>().FinishPosition = _finishPosition;
            c.GetComponent<Card>().Open = _open;
            c.GetComponent<Card>().Config = config;
            return c;
        }

        /// <summary>
        /// Only activates the buttons; their interactable state is left as it was.
        /// </summary>
        void EnableButtons()
        {
            buttonHit.gameObject.SetActive(true);
            buttonStand.gameObject.SetActive(true);
        }

        /// <summary>
        /// Lose can come from the player's bust while Hit and Stand are still showing, so it hides
        /// them; the girl takes twice the bet.
        /// </summary>
        void Lose()
        {
            windowLose.SetActive(true);
            buttonStand.interactable = false;
            buttonHit.gameObject.SetActive(false);
            buttonStand.gameObject.SetActive(false);
            GirlCoins += coins.Bet * 2;
            coins.Clear();
            GameAnalytics.NewDesignEvent("Blackjack Lose");
            Analytics.CustomEvent("Blackjack Lose");
            Debug.LogWarning("Blackjack Lose");
        }

        /// <summary>
        /// Reached only after Stand, which has already hidden Hit and Stand; the player gets twice
        /// the bet.
        /// </summary>
        void Win()
        {
            YouCoins += coins.Bet * 2;
            coins.Clear();
            windowWin.SetActive(true);
            GameAnalytics.NewDesignEvent("Blackjack Win");
            Analytics.CustomEvent("Blackjack Win");
            Debug.LogWarning("Blackjack Win");
        }
        /// <summary>
        /// Each side gets the bet back once.
        /// </summary>
        void Draw()
        {
            windowDraw.SetActive(true);
            GirlCoins += coins.Bet;
            YouCoins += coins.Bet;
            coins.Clear();
            GameAnalytics.NewDesignEvent("Blackjack Draw");
            Analytics.CustomEvent("Blackjack Draw");
            Debug.LogWarning("Blackjack Draw");
        }

        /// <summary>
        /// Draws a random rank and suit until it finds one not yet marked, then marks it. The loop
        /// only ends on an unmarked card, so all 52 must never be marked at once; StartGame clears
        /// the grid each round.
        /// </summary>
        CardPropetries cardPropetries
        {
            get
            {
                CardPropetries cardPropetries = new CardPropetries();

                Sprite sprite = null;
                int points = 0;

                //тянем карту из колоды
                bool cardFound = false;
                while (!cardFound)
                {
                    int value = UnityEngine.Random.Range(0, 13);
                    int suit = UnityEngine.Random.Range(0, 4);

                    if (!coloda[value, suit])
                    {
                        sprite = CardSprites[value].Sprites[suit];
                        points = CardSprites[value].Points;
                        coloda[value,suit] = true;
                        cardFound = true;
                    }
                }
                cardPropetries.Sprite = sprite;
                cardPropetries.Points = points;
                return cardPropetries;
            }
            
        }

        /// <summary>
        /// Only compares the bid with the player's gold; the Deal button is shown at once but made
        /// clickable 0.8 seconds later by ButtonDealOn.
        /// </summary>
        public void PressBid(int _value)
        {
            if (YouCoins >= _value)
            {
                coins.AddCoins(_value);
                buttonDeal.gameObject.SetActive(true);
                Invoke("ButtonDealOn", 0.8f);
            }
        }
        public void PressMaxBet()
        {
            // Tops the pot up to the maximum: with a maximum of 50 and a current bet of 20 it adds
            // 30.
            int value = config.MaximumBid - coins.Bet;
            if (YouCoins >= value)
            {
                coins.AddCoins(value);
                buttonDeal.gameObject.SetActive(true);
                Invoke("ButtonDealOn", 0.8f);
            }
        }

        public void PressDeal()
        {
            StartGame();
        }

        /// <summary>
        /// Setting yourStepComplete before the held points are scored makes that AddScoreGirl call
        /// start the girl's turn.
        /// </summary>
        public void PressStand()
        {
            yourStepComplete = true;
            OpenGirlFirstCard();//поворачиваем спину карты 
            StartCoroutine(  AddScoreGirl(pointsForGirlFirstCard, 0.5f));//добавляем очки за карту для девушки
            buttonHit.gameObject.SetActive(false);
            buttonStand.gameObject.SetActive(false);
        }
        /// <summary>
        /// Hit and Stand are disabled until AddScoreYou re-enables them, so quick taps cannot deal
        /// two cards at once or stand on a score still pending.
        /// </summary>
        public void PressHit()
        {
            buttonHit.interactable = false;
            buttonStand.interactable = false;
            // youStep advances before indexing, so the first hit goes to slot 2 after the two
            // dealt cards.
            youStep++;
            CardPropetries _cardPropetries = cardPropetries;
            // A hit always waits one second before scoring, not the config card speed.
            StartCoroutine(AddScoreYou(_cardPropetries.Points,1));
            GiveCard(_cardPropetries.Sprite, youCardPositions[youStep].position, true);
        }
        /// <summary>
        /// Saves the girl's state and coins before leaving so a return within the hour restores
        /// them.
        /// </summary>
        public void PressExit()
        {
            girl.Save();
            SceneManager.LoadScene(2);
        }

        /// <summary>
        /// Resets the table, then adjusts the girl's outfit according to her coin total.
        /// </summary>
        public void PressNext()
        {
            //убираем со сцены карты
            ClearPreviousGame();

            // Remove adds the next item's price to her coins, so a broke girl gets funds to keep
            // playing.
            if (GirlCoins == 0) girl.Remove();

            //если у девушки накопилось достаточно денег, оттдаем назад первый сет шмотки
            if (girl.State > 0 && GirlCoins > girl.ShoePrices[girl.State - 1] + 12) girl.Dress();
        }

        void ButtonDealOn()
        {
            buttonDeal.interactable = true;
        }
        /// <summary>
        /// Puts the table back to betting mode; the Deal button stays hidden until a new bet is
        /// placed.
        /// </summary>
        void ClearPreviousGame()
        {
            //уничтожаем прошлые карты
            Card[] cards = FindObjectsOfType<Card>();
            foreach (Card card in cards)
            {
                Destroy(card.gameObject);
            }

            //сбрасываем очки
            GirlScore = 0;
            YouScore = 0;

            //сбрасываем переменные
            pointsForGirlFirstCard = 0;
            youStep = 1;
            girlStep = 1;
            yourStepComplete = false;
            cardLayer = 200;
            youAce = 0;
            girlAce = 0;

            //деактивируем окна
            windowLose.SetActive(false);
            windowWin.SetActive(false);
            windowDraw.SetActive(false);

            buttonStand.interactable = true;
            buttonHit.interactable = true;


            buttonHit.gameObject.SetActive(false);
            buttonStand.gameObject.SetActive(false);
            buttonBet1.gameObject.SetActive(true);
            buttonBet5.gameObject.SetActive(true);
            buttonBet20.gameObject.SetActive(true);
            girlScoreIndicator.gameObject.SetActive(false);
            youScoreIndicator.gameObject.SetActive(false);
        }

        /// <summary>
        /// girlStep advances before indexing, so her first extra card goes to slot 2.
        /// </summary>
        void GirlStep()
        {
            girlStep++;
            CardPropetries _cardPropetries = cardPropetries;
            StartCoroutine(AddScoreGirl(_cardPropetries.Points,0.6f));
            GiveCard(_cardPropetries.Sprite, girlCardPositions[girlStep].position,true);
        }

        /// <summary>
        /// Pressing R or D calls Remove or Dress directly, skipping the coin rules in PressNext.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                girl.Remove();
            }

            if(Input.GetKeyDown(KeyCode.D))
            {
                girl.Dress();
            }
        }

        void SetBetButtons()
        {
        }
    }
}

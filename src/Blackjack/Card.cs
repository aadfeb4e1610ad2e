using UnityEngine;

namespace Blackjack
{
    /// <summary>
    /// A dealt card. It flies from where it was spawned to FinishPosition in 1 / Config.CardSpeed
    /// seconds and shows its face when open, otherwise its back.
    /// </summary>
    public class Card : MonoBehaviour
    {
        [SerializeField] private Sprite backSprite;

        SpriteRenderer thisRenderer;
        Sprite cardSprite;
        Vector3 finishPosition;
        bool open;
        Config config;

        Vector3 startPosition;
        float flight;

        public Sprite CardSprite
        {
            get { return cardSprite; }
            set
            {
                cardSprite = value;
                ShowSide();
            }
        }

        public Vector3 FinishPosition
        {
            get { return finishPosition; }
            set { finishPosition = value; }
        }

        public bool Open
        {
            get { return open; }
            set
            {
                open = value;
                ShowSide();
            }
        }

        public Config Config
        {
            get { return config; }
            set { config = value; }
        }

        /// <summary>
        /// Turns the card face up.
        /// </summary>
        public void Rotate()
        {
            Open = true;
        }

        void Start()
        {
            startPosition = transform.position;
            flight = 0f;
        }

        void Update()
        {
            if (flight >= 1f) return;

            if (config == null || config.CardSpeed <= 0f) flight = 1f;
            else flight += Time.deltaTime * config.CardSpeed;

            if (flight > 1f) flight = 1f;
            transform.position = Vector3.Lerp(startPosition, finishPosition, flight);
        }

        void ShowSide()
        {
            if (thisRenderer == null) thisRenderer = GetComponent<SpriteRenderer>();
            if (thisRenderer == null) return;

            thisRenderer.sprite = open ? cardSprite : backSprite;
        }
    }
}

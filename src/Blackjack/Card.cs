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

        Sprite cardSprite;
        bool open;
        Config config;

        Vector3 startPosition;
        float flight;

        public Sprite CardSprite
        {
            set
            {
                cardSprite = value;
                ShowSide();
            }
        }

        public Vector3 FinishPosition { private get; set; }

        public bool Open
        {
            set
            {
                open = value;
                ShowSide();
            }
        }

        public Config Config
        {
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

            flight += Time.deltaTime * config.CardSpeed;
            if (flight > 1f) flight = 1f;
            transform.position = Vector3.Lerp(startPosition, FinishPosition, flight);
        }

        void ShowSide()
        {
            GetComponent<SpriteRenderer>().sprite = open ? cardSprite : backSprite;
        }
    }
}

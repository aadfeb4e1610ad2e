/*
 * Tracks how many items the girl has removed as State, plays the matching animation and sound, and
 * moves coins between her and the Controller's GirlCoins using ShoePrices. Remove adds
 * ShoePrices[State] and then increments; Dress decrements and then subtracts ShoePrices at the new
 * State, so a Remove followed by a Dress leaves her coins unchanged. Save stores exit time, State
 * and coins in PlayerPrefs, and TryLoad restores them at start if under an hour has passed.
 */
using UnityEngine;
using System;
using Core;

namespace Blackjack
{
    public class Girl : MonoBehaviour
    {
        Animator thisAnimator;
        AudioSource thisAudioSource;
        [SerializeField]int state;
        [SerializeField] Controller controller;
        /// <summary>
        /// Remove reads indices 0 to 10, so this array needs at least 11 entries.
        /// </summary>
        public int[] ShoePrices;
        [SerializeField] AudioClip removeClip;
        [SerializeField] AudioClip dressClip;

        /// <summary>
        /// Used to read back the exit time, which Save stores as a string.
        /// </summary>
        GameController gameController;

        string keyNameTrystExitTime = "TrystExitTime";
        string keyNameTrystGirlState = "TrystGirlState";
        string keyNameTrystGirlCoins = "TrystGirlCoins";

        public int State
        {
            get
            {
                return state;
            }

            private set
            {
                state = value;
            }
        }

		/// <summary>
		/// Components are cached in Awake so they exist before TryLoad and before Controller calls
		/// Remove or Dress.
		/// </summary>
		void Awake()
		{
            thisAnimator = GetComponent<Animator>();
            thisAudioSource = GetComponent<AudioSource>();
            gameController = FindObjectOfType<GameController>();
        }

        void Start()
        {
            TryLoad();
        }

        public void Remove()
        {
            // Caps State at 11.
            if (State < 11)
            {
                thisAnimator.SetTrigger("Remove");
                controller.GirlCoins += ShoePrices[State];
                State += 1;
                thisAudioSource.clip = removeClip;
                thisAudioSource.Play();
            }
        }

        public void Dress()
        {
            if (State > 0)
            {
                thisAnimator.SetTrigger("Dress");
                // State drops first so the price taken back is the one Remove added for this item.
                State -= 1;
                controller.GirlCoins -= ShoePrices[State];
                thisAudioSource.clip = dressClip;
                thisAudioSource.Play();
            }
        }

        void TryLoad()
        {
            int preExitTime = gameController.ConvertPlayerPrefs(keyNameTrystExitTime);
            int currentTime = (int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds;
            int delta = currentTime - preExitTime;
            int hour = 3600;

            if (delta < hour)
            {
                int girlState = PlayerPrefs.GetInt(keyNameTrystGirlState);
                // A saved State of 0 is not pushed to the animator; the coins are still restored.
                if (girlState > 0)
                {
                    State = girlState;
                    thisAnimator.SetInteger("State", girlState);
                }
                controller.GirlCoins = PlayerPrefs.GetInt(keyNameTrystGirlCoins);
            }
        }

        public void Save()
        {
            // Exit time is stored as seconds since a fixed epoch, the same base TryLoad and
            // Controller.Start subtract from.
            PlayerPrefs.SetString(keyNameTrystExitTime, ((int)(DateTime.UtcNow - new DateTime(2018, 1, 1)).TotalSeconds).ToString());
            PlayerPrefs.SetInt(keyNameTrystGirlState, State);
            PlayerPrefs.SetInt(keyNameTrystGirlCoins, controller.GirlCoins);
        }
    }
}

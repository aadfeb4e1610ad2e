/*
 * Keeps music and sound volume in step with two sliders and saves them between sessions. On start
 * it reads any saved slider positions and pushes them to the game controller. Each slider change
 * updates the controller and writes the new position back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core
{
    public class Volume : MonoBehaviour
    {
        [SerializeField] private Slider musicSlider;
        [SerializeField] private Slider soundSlider;
        /// <summary>
        /// Scales the music slider before it reaches the controller. For example, a slider value of
        /// 0.5 becomes a music volume of 0.1.
        /// </summary>
        [SerializeField] private float musicMaxVolume = 0.2f;
        private GameController gameController;


        private void Start()
        {
            gameController = FindObjectOfType<GameController>();
            // Without a saved key, the slider and controller keep whatever values they already
            // had.
            if (PlayerPrefs.HasKey("MusicVolume"))
            {
                musicSlider.value = PlayerPrefs.GetFloat("MusicVolume");
                gameController.VolumeMusic = musicSlider.value * musicMaxVolume;
            }

            if (PlayerPrefs.HasKey("SoundVolume"))
            {
                soundSlider.value = PlayerPrefs.GetFloat("SoundVolume");
                gameController.SoundVolume = soundSlider.value;
            }
        }

        public void OnMusicValueChanged()
        {
            // The null check covers calls that arrive before Start has looked up the controller.
            // The saved preference is still written in that case.
            if (gameController != null) gameController.VolumeMusic = musicSlider.value * musicMaxVolume;

            PlayerPrefs.SetFloat("MusicVolume", musicSlider.value);
        }

        public void OnSoundValueChanged()
        {
            if (gameController != null) gameController.SoundVolume = soundSlider.value;

            PlayerPrefs.SetFloat("SoundVolume", soundSlider.value);
        }
    }
}

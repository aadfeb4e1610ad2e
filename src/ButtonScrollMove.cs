/*
 * Scrolls a Scrollbar while held, hides itself at the end its speed moves toward, and re-shows the
 * paired button once the value leaves both ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonScrollMove : MonoBehaviour
{

    [SerializeField] Scrollbar scrollbar;

    [SerializeField] private ButtonScrollMove otherButton;
    [SerializeField] float speed = 1;

    [SerializeField] private bool pressed;

    public void OnPressDown()
    {
        pressed = true;
    }


    public void OnPressUp()
    {
        pressed = false;
    }

    void OnEnable()
    {
        pressed = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (pressed)
        {
            // Speed is per second, and its sign sets the direction.
            scrollbar.value += speed * Time.deltaTime;

        }

        // Scrollbar clamps its value to 0–1, so the exact comparison is reached.
        if (speed < 0 && scrollbar.value == 0)
            gameObject.SetActive(false);

        if (speed > 0 && scrollbar.value == 1)
            gameObject.SetActive(false);

        // Shows the paired button only after moving clear of both ends.
        if (scrollbar.value > 0.02f && scrollbar.value < 0.98f)
            otherButton.gameObject.SetActive(true);

    }
}

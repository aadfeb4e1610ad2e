/*
 * Moves a scrollbar continuously while the button is held: PressDown and PressUp toggle a flag,
 * and each frame adds speed times the frame time to the scrollbar's value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Кнопкии перемещения фона комнат.
/// </summary>
public class ButtonSetScrollValue : MonoBehaviour
{
    [SerializeField] Scrollbar scrollbar;
    [SerializeField] float speed;
    bool isMove;

    public void PressDown()
    {
        isMove = true;
    }

    public void PressUp()
    {
        isMove = false;
    }

    void Update()
    {
        if(isMove) scrollbar.value += speed * Time.deltaTime;
    }
}

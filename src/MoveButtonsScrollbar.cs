using UnityEngine;
using UnityEngine.UI;

public class MoveButtonsScrollbar : MonoBehaviour
{
	void Start ()
    {
        // Value 1 is the top end of a vertical scrollbar.
        GetComponent<Scrollbar>().value = 1;//чтоб список кнопок стартовал с верхнего конца 
	}
}

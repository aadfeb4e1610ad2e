/*
 * Plays the panel's Move animation and shows the next panel when pressed.
 */
using UnityEngine;

public class MovePanel : MonoBehaviour
{
	[SerializeField] Animator panelAnimator;
	[SerializeField] GameObject nextPanel;

	public void OnPress()
	{
		panelAnimator.SetTrigger("Move");
		nextPanel.SetActive(true);
	}
}

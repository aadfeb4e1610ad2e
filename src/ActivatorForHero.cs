/*
 * Destroys its own game object at start unless its configured name equals the current GirlName on
 * the scene's GameController.
 */
using Blackjack;
using UnityEngine;


public class ActivatorForHero : MonoBehaviour {
    [SerializeField] string girlName = "0";

	void Start () {
        Core.GameController gameController = FindObjectOfType<Core.GameController>();
        if(girlName != gameController.GirlName) Destroy(this.gameObject);  
	}	
}

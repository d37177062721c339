/*
 * Shows the player's bow and arrow while the player is inside this trigger and hides it again when
 * the player leaves.
 */
using UnityEngine;

public class HuntingStation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	void OnTriggerEnter(Collider collider)
		{
		print("Entered Hunting Station collider");
		if(collider.gameObject.tag == "Player")
			
			{
			// Assumes the player has a WeaponHandler. A missing bow is logged on entry and skipped
			// silently on exit.
			GameObject bowAndArrow = collider.gameObject.GetComponent<WeaponHandler>().bowAndArrow;
			if(bowAndArrow == null)
				{
				print("bowAndArrow is null!");
				return;
				}
			bowAndArrow.gameObject.SetActive(true);
			}

		}

	void OnTriggerExit(Collider collider)
		{
		if(collider.gameObject.tag == "Player")
			{
			GameObject bowAndArrow = collider.gameObject.GetComponent<WeaponHandler>().bowAndArrow;
			if(bowAndArrow == null) return;
			bowAndArrow.gameObject.SetActive(false);	
			}

		}

}

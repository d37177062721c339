/*
 * Gives the player the bow only inside this area: entering the trigger activates the player's "Bow
 * and Arrow" child and leaving deactivates it, for colliders tagged Player only.
 */
using UnityEngine;

public class BuffaloHuntingStation : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
  
  void OnTriggerEnter(Collider collider)
  {
    if (collider.gameObject.tag == "Player")
    {
      Transform player = collider.transform;
      Transform bowAndArrow = player.FindChild("Bow and Arrow");
      bowAndArrow.gameObject.SetActive(true);
    }
  }
  
  void OnTriggerExit(Collider collider)
  {
    if (collider.gameObject.tag == "Player")
    {
      Transform player = collider.transform;
      Transform bowAndArrow = player.FindChild("Bow and Arrow");
      bowAndArrow.gameObject.SetActive(false);
    }
  }
	
}

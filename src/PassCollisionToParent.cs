/*
 * Forwards each collision on this child to the collision handlers on its parent object.
 */
using UnityEngine;

public class PassCollisionToParent : MonoBehaviour {

	void OnCollisionEnter(Collision collision) {
		transform.parent.gameObject.SendMessage ("OnCollisionEnter", collision);
	}
}

using UnityEngine;

public class MovePlayer : MonoBehaviour {

	// Moves the player to the marker object specified
	// This should be attached to the player object.

	public void MovePlayerToObject(GameObject obj, bool useRotation = true) {
		// Position is always copied; rotation only when useRotation is true.
		transform.position = obj.transform.position;
		if (useRotation) {
			transform.rotation = obj.transform.rotation;
		}
	}

	public void MovePlayerToMarker(string objName, bool useRotation = true) {
		GameObject obj = GameObject.Find (objName);
		// A missing marker leaves the player where it is.
		if (obj != null) {
			MovePlayerToObject(obj, useRotation);
		}
	}

}

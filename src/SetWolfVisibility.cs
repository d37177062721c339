using UnityEngine;

/// <summary>
/// Hides the wolf's Hips renderer at start. SetVisibility shows it again where it is needed.
/// </summary>
public class SetWolfVisibility : MonoBehaviour {
	private Transform renderedObject;
	// Use this for initialization
	void Start () {
		/* Setting the rendering to false only works for the first object
		 * find with the tag Wolf.  So for the start object, we need an 
		 * extra wolf object to get rendered,  Which on the good old
		 * PC is just too expensive.  So, we turn off the wolf, and then
		 * on in the second level, where it is needed.
		 */
			renderedObject = transform.Find("Hips");
			renderedObject.renderer.enabled = false;
	}
	
	/// <summary>
	/// Relies on Start having already found the Hips child.
	/// </summary>
	public void SetVisibility(bool isVisible) {
		renderedObject.renderer.enabled = isVisible;	
	}
	
}

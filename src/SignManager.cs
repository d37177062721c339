/*
 * Turns and hides a direction sign, tracking in pointsToTipi which way it points.
 */
using UnityEngine;

public class SignManager : MonoBehaviour {

	public bool pointsToTipi;
	public bool neverFlips;
	
	private GameObject sign;
	// Use this for initialization
	void Start () {
		sign = transform.Find("Sign").gameObject;
		if (sign == null) {
			print("Couldn't find sign child!");
		}
	}
	
	public void FlipSign() {
		// With neverFlips set, the flip and both point calls do nothing and pointsToTipi stays as
		// it was.
		if (neverFlips) { return; }
		
		// Turning 180° about up and negating the z scale together mirror the sign along its local
		// x axis, so the z-facing side stays where it was.
		transform.Rotate(Vector3.up, 180f);
		var scale = transform.localScale;
		transform.localScale = new Vector3(scale.x, scale.y, -scale.z);
		pointsToTipi = !pointsToTipi;
	}
	
	public void PointSignAtTipi() {
		if (!pointsToTipi) {
			FlipSign();
		}
	}
	
	public void PointSignAwayFromTipi() {
		if (pointsToTipi) {
			FlipSign();
		}
	}
	
	public void SetVisibility(bool makeVisible) {
		if (sign == null) {
			sign = transform.Find("Sign").gameObject;
		}
		if (sign == null) { print ("sign is null! That's not right!"); }
		else { sign.SetActive(makeVisible); }
	}
	
	public void MakeVisible() {
		SetVisibility(true);
	}
	
	public void MakeInvisible() {
		SetVisibility(false);
	}
}

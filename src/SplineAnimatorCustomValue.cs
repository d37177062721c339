using UnityEngine;
using SplineUtilities;

//Should only be attached as a component on a game object!!

[RequireComponent(typeof(MeshRenderer))]
public class SplineAnimatorCustomValue : MonoBehaviour {

	
	public Spline spline;
	public float offSet;
	public float passedTime;
	public WrapMode wrapMode = WrapMode.Clamp;
	public float speed = 1;

	// Update is called once per frame
	void Update () {
		//update the current time
		passedTime += Time.deltaTime * speed;

		
		//We have to wraparound current percentage in each frame (if we don't do this then delta value should be bigger after past 360 degree.
		float dt = SplineUtils.WrapValue(passedTime + offSet, 0, 1, wrapMode);
		// Read at the same parameter as the position, so the colour follows the object along the
		// spline.
		float dtVal = spline.GetCustomValueOnSpline(dt);
		
		this.transform.position = spline.GetPositionOnSpline(dt);
		this.transform.rotation = spline.GetOrientationOnSpline(dt);
		
		// Blends by the custom value: 0 gives red, 1 gives blue, 0.5 half of each. Reading
		// renderer.material gives this object its own material copy; RequireComponent guarantees
		// the renderer.
		renderer.material.color = Color.red * (1 - dtVal) + Color.blue * dtVal;
	}
}

using UnityEngine;
using SplineUtilities;

//Should only be attached as a component on a game object!!
public class SplineAnimator : MonoBehaviour {

	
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
		this.transform.position = spline.GetPositionOnSpline(dt);
		this.transform.rotation = spline.GetOrientationOnSpline(dt);
	}
}

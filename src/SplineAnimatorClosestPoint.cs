using UnityEngine;
using SplineUtilities;

//Move this game object on a spline direction to the target's location (target can be vehicle or player)
public class SplineAnimatorClosestPoint : MonoBehaviour {

	public Spline spline;
	public Transform target;
	public float offset;
	public WrapMode wMode = WrapMode.Clamp;

	public int iterations = 5;

	public float diff = .5f;
 
	// Update is called once per frame
	void Update () {
        // With either reference unset, the object stays where it is.
        if (target == null || spline == null)
            return;

        float p = spline.GetClosestPointParam(target.position, iterations, 0, 1, 0.01f);
	// offset shifts the object along the spline from the target's closest point; WrapValue keeps
	// the result in 0..1.
	p = SplineUtils.WrapValue(p + offset, 0, 1, wMode);

	this.transform.position = spline.GetPositionOnSpline( p );
	this.transform.rotation = spline.GetOrientationOnSpline( p );
	}
}

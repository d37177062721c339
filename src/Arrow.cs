/*
 * Aims a bow with the aim axes and fires copies of the arrow sitting on it. The arrow on the bow
 * (isFired false) turns the bow, hides itself for arrowDuration seconds after each shot and plays
 * the pull and fire animations on its parent. Each shot clones this object, marks the clone as
 * fired and hands it to physics; the clone then only turns to face its velocity. A static counter
 * shared by every instance counts the shots.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {
    public float initialVelocity;
    public Transform bow;
    private bool isFired = false;
    private float lastFireTime = 0;
    public float arrowDuration = 5;
    public float mouseSensitivity = 1f;
    public bool showTrail = true;
    
    private bool arrowVisible = true;
    
    private static int arrowsFired = 0;
    
    // Use this for initialization
    void Start () {
        if (transform.parent != null)
        {
	        transform.parent.animation.wrapMode = WrapMode.Once;
	        transform.parent.animation.Play("LongBowFullPull");
        }
    }
    
    // Update is called once per frame
    void Update () {

        Vector3 mouseRotation = new Vector3(-Input.GetAxis("Aim Vertical") * mouseSensitivity * Time.deltaTime,
            Input.GetAxis("Aim Horizontal") * mouseSensitivity * Time.deltaTime,
            0);
        // Only the arrow on the bow aims it; a fired copy holds the same bow.
        if (isFired == false)
        {
            bow.Rotate(mouseRotation);
            // Rotates around z by minus the current roll, so yaw and pitch input leave the bow
            // level.
            bow.Rotate(new Vector3(0, 0, -bow.eulerAngles.z)); // roll compensation
        }
        // Show arrow on bow arrowDuration seconds after last arrow has been fired
        if ((Time.time - lastFireTime > arrowDuration) && (arrowVisible == false))
        {
            SetArrowVisible(true);
			transform.parent.animation.Play("LongBowFullPull");
        }
        // Only allow one arrow to be fired every arrow duration seconds

        if (isFired == false && Input.GetAxis("Fire1") != 0 && Time.time - lastFireTime > arrowDuration)
        {
            Transform firedArrow = Instantiate(transform, transform.position, transform.rotation) as Transform;
            firedArrow.GetComponent<Arrow>().isFired = true;
            firedArrow.rigidbody.isKinematic = false;
            // The arrow model points along its local −z, so the launch speed is applied along
            // −forward.
            firedArrow.rigidbody.velocity = initialVelocity * (-firedArrow.forward);
            firedArrow.rigidbody.useGravity = true;

            if (showTrail)
            {
                firedArrow.GetComponent<TrailRenderer>().enabled = true;
            }
            // Fired copies are removed after 1.5 × arrowDuration, which is 7.5 s for a duration of
            // 5.
            Destroy(firedArrow.gameObject, 1.5f * arrowDuration);

            SetArrowVisible(false);
            lastFireTime = Time.time;
			transform.parent.animation.Play("LongBowFire");
			transform.audio.Play();
            arrowsFired++;
        }

        if (isFired == true)
        {
            // Keeps the −z tip pointed along the flight path as gravity bends it.
            transform.rotation = Quaternion.FromToRotation(-Vector3.forward, rigidbody.velocity);
        }

    }

    private void SetArrowVisible(bool isVisible)
    {
        if (arrowVisible != isVisible)
        {
            arrowVisible = isVisible;
            transform.Find("Arrow01").renderer.enabled = isVisible;
            
        }
    }
    
    public static int ArrowsFired()
    {
        return arrowsFired;
    }
    
    public static void ResetArrowsFired()
    {
        arrowsFired = 0;
    }
}

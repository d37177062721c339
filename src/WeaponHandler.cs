/*
 * Throws the held weapon at a target and runs a callback when it hits. SetUpWeaponForKill must
 * first supply the target transform and the callback. Then, when Fire1 is pressed while armed with
 * the lance, knife or tomahawk, Update clones the held weapon and disarms. Over about duration
 * seconds it moves the clone toward the target, with an optional sideways arc and a sparkle effect
 * attached. On arrival it runs the callback and clears the target, so each throw needs a new
 * setup.
 */
using UnityEngine;

public class WeaponHandler : MonoBehaviour {

    public GameObject bowAndArrow;
    public GameObject wolf;

    public Transform destinationWeapon;
    /// <summary>
    /// Stays true while a thrown copy is in flight. It blocks new throws and drives the movement
    /// block in Update.
    /// </summary>
    bool animationIsPlaying;

    float timeElapsed;
    public float duration = 0.5f;
    /// <summary>
    /// Strength of the sideways arc added to the flight. A value of 0 or less gives a straight
    /// path.
    /// </summary>
    public float yBias;
    Vector3 biasVector;

    Transform sparkles;
    public Transform sparkleEffect;

    GameObject sourceWeapon;

    string currentWeapon;
    GameObject knife, spear, tomahawk;

    public delegate void KillDelegate();
    KillDelegate killDelegate;

    // Use this for initialization
    void Start () {
        // Each weapon is found by tag while still active and then hidden. FindWithTag does not
        // return inactive objects, so these references are the only way to show the weapons again.
        knife = GameObject.FindWithTag("knife");
        knife.SetActive(false);
        spear = GameObject.FindWithTag("spear");
        spear.SetActive(false);
        tomahawk = GameObject.FindWithTag("tomahawk");
        tomahawk.SetActive(false);
        bowAndArrow = GameObject.FindWithTag("bow-and-arrow");
        bowAndArrow.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        // The lance branch clones the object tagged "spear". All three branches need a target set
        // by SetUpWeaponForKill.
        if(!animationIsPlaying && Input.GetAxis("Fire1") != 0 && IsArmedWithItem("lance") && destinationWeapon != null) {
            animationIsPlaying = true;
            timeElapsed = 0;
            // The clone is made before Disarm hides the held weapon, so the copy starts out
            // active.
            sourceWeapon = Instantiate(spear, spear.transform.position, spear.transform.rotation) as GameObject;
            Disarm();
            biasVector = Vector3.Normalize(destinationWeapon.position - sourceWeapon.transform.position);
            // Turns the direction to the target into a horizontal perpendicular. A direction of
            // (1, 0, 0) gives (0, 0, 1).
            biasVector = new Vector3(-biasVector.z, 0, biasVector.x);

            // Parenting the sparkles to the copy makes them follow it in flight.
            sparkles = Instantiate(sparkleEffect, sourceWeapon.transform.position, sourceWeapon.transform.rotation) as Transform;
            sparkles.parent = sourceWeapon.transform;
        }
        if(!animationIsPlaying && Input.GetAxis("Fire1") != 0 && IsArmedWithItem("knife") && destinationWeapon != null) {
            animationIsPlaying = true;
            timeElapsed = 0;
            sourceWeapon = Instantiate(knife, knife.transform.position, knife.transform.rotation) as GameObject;
            Disarm();
            biasVector = Vector3.Normalize(destinationWeapon.position - sourceWeapon.transform.position);
            biasVector = new Vector3(-biasVector.z, 0, biasVector.x);

            sparkles = Instantiate(sparkleEffect, sourceWeapon.transform.position, sourceWeapon.transform.rotation) as Transform;
            sparkles.parent = sourceWeapon.transform;
        }
        if(!animationIsPlaying && Input.GetAxis("Fire1") != 0 && IsArmedWithItem("tomahawk") && destinationWeapon != null) {
            print("Saw fire for tomahawk");
            animationIsPlaying = true;
            timeElapsed = 0;
            sourceWeapon = Instantiate(tomahawk, tomahawk.transform.position, tomahawk.transform.rotation) as GameObject;
            Disarm();
            biasVector = Vector3.Normalize(destinationWeapon.position - sourceWeapon.transform.position);
            biasVector = new Vector3(-biasVector.z, 0, biasVector.x);

            sparkles = Instantiate(sparkleEffect, sourceWeapon.transform.position, sourceWeapon.transform.rotation) as Transform;
            sparkles.parent = sourceWeapon.transform;
        }
        if(animationIsPlaying) {
            // Lerp by deltaTime divided by the time left, so the copy arrives close to duration:
            // the frame that reaches duration lerps by 1 or more and puts it on the target.
            float lerpStep = Time.deltaTime / (duration - timeElapsed);
            Vector3 destinationPosition = destinationWeapon.position;
            Quaternion destinationOrientation = destinationWeapon.rotation;
            
            // With duration 0.5 and frames of 0.1 s, the first frame moves 0.1 / 0.5 = 20% of the
            // remaining distance and the next 0.1 / 0.4 = 25%. The target is re-read every frame,
            // so a moving target is followed.
            sourceWeapon.transform.position =  Vector3.Lerp(sourceWeapon.transform.position, destinationPosition, lerpStep);
            timeElapsed += Time.deltaTime;
            if(yBias > 0) {
                float t = Mathf.Clamp01(timeElapsed / duration);
                // t(1-t) is 0 at both ends and largest at t = 0.5. With yBias 2 that gives a
                // sideways push of 0.5. t stops at 1, so a frame past duration adds no push.
                sourceWeapon.transform.position = sourceWeapon.transform.position + yBias * t * (1 - t) * biasVector;
            }
            sourceWeapon.transform.rotation = Quaternion.Slerp(sourceWeapon.transform.rotation, destinationOrientation, lerpStep);
            // Arrival means being within 0.1 units of the target. Clearing destinationWeapon here
            // stops further throws until SetUpWeaponForKill is called again.
            if(Vector3.Distance(destinationPosition, sourceWeapon.transform.position) < 0.1f) {
                if(sparkles != null) {
                    // The sparkles are kept alive for 3 seconds after the hit, apart from the copy.
                    sparkles.parent = null;
                    Destroy(sparkles.gameObject, 3);
                    sparkles = null;
                }
                if(killDelegate != null) {
                    killDelegate();
                    print("Tomahawk: executed KillDelegate (poor KillDelegate)");
                    print("timeElapsed = " + timeElapsed);
                }


                Destroy(sourceWeapon);
                sourceWeapon = null;
                destinationWeapon = null;
                killDelegate = null;
                animationIsPlaying = false;
            }
        }
    }

    /// <summary>
    /// Picking the weapon already held does nothing, while any other weapon is disarmed first. An
    /// unknown name is still stored as the current weapon but shows no object.
    /// </summary>
    public void ArmWithItem(string item) {
        if(currentWeapon != null) {
            if(currentWeapon.Equals(item)) return;
            else Disarm();
        }
        currentWeapon = item;
        if(item.Equals("knife"))
            knife.SetActive(true);
        else if(item.Equals("lance"))
            spear.SetActive(true);
        else if(item.Equals("tomahawk"))
            tomahawk.SetActive(true);
    }

    /// <summary>
    /// Returns false when nothing is held, since the item is compared against a null current
    /// weapon.
    /// </summary>
    public bool IsArmedWithItem(string item) {
        return item.Equals(currentWeapon);
    }

    public void Disarm() {
        if(currentWeapon.Equals("knife"))
            knife.SetActive(false);
        else if(currentWeapon.Equals("lance"))
            spear.SetActive(false);
        else if(currentWeapon.Equals("tomahawk"))
            tomahawk.SetActive(false);
        currentWeapon = null;
    }

    public void SetUpWeaponForKill(KillDelegate theDelegate, GameObject theDestination) {
        killDelegate = theDelegate;
        // The Unity object test maps a missing or destroyed GameObject to a null target, which
        // blocks throws in Update.
        destinationWeapon = theDestination ? theDestination.transform : null;
    }

}

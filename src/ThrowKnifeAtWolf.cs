using UnityEngine;

public class ThrowKnifeAtWolf : MonoBehaviour {
	
	public float duration = 0.5f;
	public GameObject wolf;
	public Transform destinationKnife;
	public float yBias;
	
	private bool animationIsPlaying;
	private float timeElapsed;
	
	private Vector3 biasVector;
	public Transform sparkleEffect;
	
	private Transform sparkles;
	
	private WeaponHandler weaponHandler;
	
	// Use this for initialization
	void Start () {
	weaponHandler = transform.parent.gameObject.GetComponent<WeaponHandler>();
	
	}
	
	// Update is called once per frame
	void Update () {
		// Starts a throw only when none is in flight, Fire1 is held and the knife is the armed
		// item.
		if (!animationIsPlaying && (Input.GetAxis("Fire1") != 0) && weaponHandler.IsArmedWithItem("knife")) {
			animationIsPlaying = true;
			biasVector = Vector3.Normalize(destinationKnife.position - transform.position);
			// Turns the throw direction 90° in the ground plane: (x, z) becomes (-z, x). This
			// gives the sideways arc axis.
			biasVector = new Vector3(-biasVector.z, 0.0f, biasVector.x);
			sparkles = (Instantiate(sparkleEffect, transform.position, transform.rotation)) as Transform;
			sparkles.parent = transform;
		}

		if (animationIsPlaying) {
			// The lerp step grows as time runs out. With duration 0.5, 0.4 s elapsed and a 0.02 s
			// frame, it is 0.02 / 0.1 = 0.2.
			var motion = Time.deltaTime/(duration - timeElapsed);
			var destPosition = destinationKnife.position;
			var destRotation = destinationKnife.rotation;

			transform.position = Vector3.Lerp(transform.position, destPosition, motion);
			timeElapsed += Time.deltaTime;

			if (yBias > 0.0f) {
				var t = Mathf.Clamp01(timeElapsed / duration);
				// The sideways offset is zero at the start and end and peaks at t = 0.5, where it
				// is yBias × 0.25. t stops at 1, so a frame past duration adds none.
				transform.position += yBias * t * (1.0f - t) * biasVector;
			}

			transform.rotation = Quaternion.Slerp(transform.rotation, destRotation, motion);

			// Within 0.1 units counts as a hit. The wolf is killed, the knife removed and the
			// player disarmed.
			if (Vector3.Distance(destPosition, transform.position) < 0.1f) {
				if (sparkles != null) { 
					sparkles.parent = null;
					Destroy(sparkles.gameObject, 3.0f); 
					sparkles = null;
				}
				wolf.GetComponent<KillWolfWIthKnife>().KillWolf();
				Destroy(gameObject);
				weaponHandler.Disarm();
			}
		}
	}
}

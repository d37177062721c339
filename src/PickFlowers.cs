/*
 * Spawns flower animations one at a time at a quickening pace, then counts each one that lands
 * until the round ends. PickFlowersWithCount sets the count and a callback. Update then calls
 * PickAFlower on a timer, which clones the prefab at sourceFlower's pose and passes it this
 * transform and a child index. FinalizeFlowerAnimation shows that child's flower, plays the sound
 * and reports the running count. Finished is true once every flower is picked and has landed.
 */
using UnityEngine;

public class PickFlowers : MonoBehaviour {
	public GameObject sourceFlower;
	public GameObject animatedFlowerPrefab;
	public float yBias;
	private Vector3 destinationLocation;
	private Quaternion destinationQuat;
	private int flowerIndex = 0;
	private Transform animatedFlower;
	public float duration = 5.0f;
	private float speedup = 1.0f;
	private int numberOfFlowers = 0;
	private int flowersPicked = 0;
	private float timeElapsed = 0.0f;
	public Transform sparkleEffect;
	
	// Our delegate
	public delegate void SetCounter(int i);
	/// <summary>
	/// Called with the new landed count each time a flower lands; when null, no count is reported.
	/// </summary>
	private SetCounter setCounter;
	private int dingCount = 0;

	// Use this for initialization
	void Start () {
		MakeFlowersInvisible();
	}

	public void ResetPickFlowers() {
		MakeFlowersInvisible();
		numberOfFlowers = 0;
		flowersPicked = 0;
		timeElapsed = 0.0f;
		speedup = 1.0f;
		dingCount = 0;
	}

	// Update is called once per frame
	void Update () {
	
		if ((numberOfFlowers > 0) && (flowersPicked < numberOfFlowers)) {

		timeElapsed += Time.deltaTime;

		// The zero check makes the first pick happen on the first frame after the count is set.
		// With duration 5, picks 2 to 5 come 5 s apart, picks 6 to 10 come 2.5 s apart, and later
		// ones 1.25 s apart.
		if ((timeElapsed >= (duration / speedup)) || (flowersPicked == 0)) {
				PickAFlower();
				timeElapsed = 0.0f;
				flowersPicked++;
				
				if (flowersPicked == 5) {
					speedup = 2.0f * speedup;
				}
				
				if (flowersPicked == 10) {
					speedup = 2.0f * speedup;
				}
			}
		}
	}


	private void PickAFlower() {
		if (sourceFlower != null) {
			animatedFlower = (Instantiate(animatedFlowerPrefab.transform, sourceFlower.transform.position, sourceFlower.transform.rotation)) as Transform;
			var anim = animatedFlower.GetComponent<AnimateFlowerMotion>();

			anim.ResetAnimation(transform, flowerIndex);
			
			flowerIndex++;
			// Wraps around, so each child is used in turn.
			if (flowerIndex >= transform.childCount) { flowerIndex = 0; }
		}
	}

	public void FinalizeFlowerAnimation(int argFlowerIndex) {
		
		Transform t = transform.GetChild(argFlowerIndex);
		foreach (Transform tr in t) {
			tr.renderer.enabled = true;
		}

		GetComponent<AudioSource>().Play();

		if (setCounter != null) { setCounter(++dingCount); }
	}
	
	public void MakeFlowersInvisible() {

		foreach (Transform t in transform) {
			foreach (Transform tr in t) {
				tr.renderer.enabled = false;
			}
		}
	}
	
	public void PickFlowersWithCount(int flowerCount, SetCounter f) {
		numberOfFlowers = flowerCount;
		setCounter = f;
	}
	
	public bool Finished() {
		bool result = (numberOfFlowers > 0) && (flowersPicked >= numberOfFlowers) && (dingCount >= numberOfFlowers);

		if (result) {
			GameState.TheState().SetNumberOfHerbsPicked(flowersPicked);
		}
		
		return result;
	}


}

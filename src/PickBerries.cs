/*
 * Animates a requested number of berries flying from the tagged bush berries to this object's
 * child berries, one at a time, with the gap between them shrinking as picking goes on. Each
 * arrival shows a child berry, plays a sound and reports a running count to the caller's callback.
 */
using UnityEngine;

public class PickBerries : MonoBehaviour {

	private GameObject[] sourceBerry;

	public GameObject animatedBerryPrefab;
	public float duration = 5.0f;
	private float speedup = 1.0f;

	public float yBias;
	public Transform sparkleEffect;

	private Vector3 destinationLocation;
	private Quaternion destinationQuat;
	private int berryIndex;
	private int pickIndex;
	private Transform animatedBerry;
	private int numberOfBerries = 0;
	private int berriesPicked = 0;
	private float timeElapsed = 0.0f;

	public delegate void SetCounter(int i);
	private SetCounter setCounter;
	private int dingCount;
	

	// Use this for initialization
	void Start () {
		MakeBerriesInvisible ();
		sourceBerry = GameObject.FindGameObjectsWithTag("berry-pick"); // array of berries picked from bushes
	}

	public void ResetPickBerries(){
		MakeBerriesInvisible ();
		numberOfBerries = 0;
		berriesPicked = 0;
		timeElapsed = 0.0f;
		speedup = 1.0f;
		dingCount = 0;
	}

	void Update () {
		if (numberOfBerries > 0 && berriesPicked < numberOfBerries) {
			timeElapsed += Time.deltaTime;
			// The first berry goes at once. After that the gap is duration / speedup, so with
			// duration 5 the gaps are 5 s until the fifth pick, 2.5 s until the tenth, then 1.25
			// s.
			if (timeElapsed >= duration / speedup || berriesPicked == 0) {

				PickABerry ();
				timeElapsed = 0.0f;
				berriesPicked++;
				if (berriesPicked == 5) {
					speedup = 2.0f * speedup;
				}
				if (berriesPicked == 10) {
					speedup = 2.0f * speedup;
				}
			}
		}

	} // end Update

	private void PickABerry() {

		if (sourceBerry != null) {
			animatedBerry = Instantiate(animatedBerryPrefab.transform, sourceBerry[pickIndex].transform.position, sourceBerry[pickIndex].transform.rotation) as Transform;

			AnimateBerryMotion anim = (AnimateBerryMotion)animatedBerry.GetComponent (typeof(AnimateBerryMotion));
			anim.ResetAnimation (transform, berryIndex);
			berryIndex += 1;
			pickIndex += 1;
			// Both indices wrap around, so child targets and source berries are reused in turn
			// when their counts differ.
			if (berryIndex >= transform.childCount) {
				berryIndex = 0;
			}
			if (pickIndex >= sourceBerry.Length) {
				pickIndex = 0;
			}
		}
	}

	void OnMouseUp() {
		PickABerry ();
	}

	public void FinalizeBerryAnimation(int argBerryIndex) {
		Transform berry = transform.GetChild (argBerryIndex);
		berry.renderer.enabled = true;
		((AudioSource)transform.GetComponent (typeof(AudioSource))).Play ();
		if (setCounter != null) {
			// dingCount is incremented before the call, so the callback receives 1 for the first
			// arrival.
			setCounter(dingCount += 1);
		}
	}

	public void MakeBerriesInvisible() {
		// Makes all child objects' renderers invisible
		foreach( Transform tr in transform ) {
			tr.renderer.enabled = false;
		}
	}

	public void PickBerriesWithCount(int berryCount, SetCounter f) {
		numberOfBerries = berryCount;
		setCounter = f;
	}

	/// <summary>
	/// True only once every berry has been both launched and arrived, and that is when the picked
	/// count is recorded in the game state.
	/// </summary>
	public bool Finished() {
		bool result = (numberOfBerries > 0) &&
			(berriesPicked >= numberOfBerries) &&
			(dingCount >= numberOfBerries);
		if (result) {
			GameState.TheState().numberOfBerriesPicked = berriesPicked;
		}
		return result;
	}

}

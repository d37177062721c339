/*
 * Switches a deer's animation between idle and grazing on timers. While the object tagged "Player"
 * is within shynessRadius, it crossfades to running instead.
 */
using UnityEngine;

public class DeerGoofingOff : MonoBehaviour {

    private enum DeerState { grazing, idle};

    public AnimationClip idleAnimation;
    public AnimationClip eatingAnimation;
    public AnimationClip runningAnimation;

    public float idleInterval = 5.0f;
    public float grazingInterval = 2.0f;
    public float transitionInterval = 1.0f;

    public float shynessRadius = 3.0f;

    private Animation theAnimation;
    private DeerState theDeerState = DeerState.idle;
    private float timeFromStart = 0;

    private GameObject playerObject;

    // Use this for initialization
    void Start () 
    {
        playerObject = GameObject.FindGameObjectWithTag("Player");
	}
	
    void Awake()
    {
        theAnimation = GetComponentInChildren(typeof(Animation)) as Animation;

        // Eating plays at first while the state is idle, so the first switch comes after
        // idleInterval.
        theAnimation.Play(eatingAnimation.name);
    }

	// Update is called once per frame
	void Update () 
    {
        timeFromStart += Time.deltaTime;

        // Being close to the player skips the state timers, so the deer runs while the timer
        // still runs on.
        if (Vector3.Distance(transform.position, playerObject.transform.position) < shynessRadius)
        {
           // Called every frame while the player is close. Once the player leaves, the timer may
           // already be past its interval, so the next state switch can come at once.
           RunAway();
        }
        else if (theDeerState == DeerState.idle && timeFromStart > idleInterval)
        {
            theDeerState = DeerState.grazing;
            timeFromStart = 0;
            theAnimation.CrossFade(eatingAnimation.name, transitionInterval);

        }
        else if (theDeerState == DeerState.grazing && timeFromStart > grazingInterval)
        {
            theDeerState = DeerState.idle;
            timeFromStart = 0;
            theAnimation.CrossFade(idleAnimation.name, transitionInterval);
        }
	}

    void RunAway()
    {
        theAnimation.CrossFade(runningAnimation.name);
    }


   

    
}

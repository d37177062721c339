/*
 * While the player is inside this trigger, their WeaponHandler holds ExecuteCutRope as its kill
 * action; leaving the trigger clears it. The action starts the tomahawk's cut sequence, if a
 * tomahawk is assigned.
 */
using UnityEngine;

public class EnableRopeCutting : MonoBehaviour {

    public GameObject tomahawk = null;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<WeaponHandler>().SetUpWeaponForKill(ExecuteCutRope, tomahawk);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<WeaponHandler>().SetUpWeaponForKill(null, null);
        }
    }

    void ExecuteCutRope()
    {
        if (tomahawk != null)
        {
            tomahawk.GetComponent< CutRopeWithTomahawk >().ExecuteCutRopeSequence();
        }
    }
}

/*
 * Turns the wolf's attack into its death. KillWolf stops its movement, shows the knife, plays the
 * death animation and sounds, restores the player settings through the attack trigger, advances
 * the pit-jumping stage and shows the victory text after 2.5 seconds. Start must run first so the
 * knife renderer and the trigger are cached.
 */
using UnityEngine;
using System.Collections;

public class KillWolfWIthKnife : MonoBehaviour {

	GameObject knife;
	Renderer knifeRenderer;
	public AudioClip knifeSound;
	public AudioClip deathSound;
	GameObject attackTrigger;

	string KilledTheWolfText = 
		"Congratulations. You killed the rabid wolf!" +
		"\n\nIt looks like there is a camp of settlers over on the right." +
			"\nYou ought to go through the wooden gate and investigate." +
			"\nYou might discover something important that your tribe should know!";

	void Start () {
		GameObject wolf = this.transform.Find ("STANDARD_WOLF_")
			.gameObject;
		knife = wolf.transform.Find ("Knife").gameObject;
		knifeRenderer = knife.GetComponentInChildren<Renderer>();
		knifeRenderer.enabled = false;
		animation.GetClip ("dead").wrapMode = WrapMode.ClampForever;
		attackTrigger = GameObject.Find ("wolf-attack-collider");
	}
	
	public void KillWolf(){
		this.GetComponent<hoMove> ().Stop ();
		knifeRenderer.enabled = true;
		animation.Stop ();
		animation.Play ("death");
		// The "dead" clip starts once "death" ends, and the ClampForever wrap mode set in Start
		// holds its final pose.
		animation.PlayQueued ("dead");
		audio.Stop ();
		audio.PlayOneShot (knifeSound);
		audio.PlayOneShot (deathSound);
		animation.clip = animation.GetClip ("dead");
		attackTrigger.GetComponent<InitiateWolfAttack> ().RestorePlayerSettings();
		StartCoroutine (ShowKilledTheWolfText());
		GameState.TheState ().pitJumpingStage = GameState.PitJumpingStage.PastWolf;
	}

	private IEnumerator ShowKilledTheWolfText(){
		yield return new WaitForSeconds(2.5f);
		GameHUD.TheGameHUD().PutFullScreenText(KilledTheWolfText, null);
	}
}

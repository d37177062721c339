/*
 * Starts a wolf encounter the first time the player enters this trigger. It freezes the player and
 * pins them in a solid box, sets up the knife to kill this wolf, and shows two full-screen texts
 * in sequence before the wolf starts moving. RestorePlayerSettings undoes the pinning and the
 * arming.
 */
using UnityEngine;

public class InitiateWolfAttack : MonoBehaviour 
  {
	public GameObject wolf;
  	private bool firstTime = true;
	
	string WolfText = "You can hear the sound of a rabid wolf approaching.\n\n" +
						" You are paralyzed with fear!\n\n";
	
	string ArmWithKnifeText = "You need to use your knife!\n\n" +
              				  "Press the 'b' key to bring up your list of items.\n\n" +
              				  "Click 'Use This' to fetch your knife.\n\n" + 
              				  "Then, press the 'Control' key to throw your knife at the wolf!";
  
  	private GameHUD hud;
	private GameObject wolfParalyzeBox;
	private GameObject player;

	void Start()
    {
      hud = GameHUD.TheGameHUD();
      wolfParalyzeBox = GameObject.Find("WolfParalyzeBox");
      player = GameObject.FindWithTag("Player");
    }

	// when the player enters the collider, this appears!
	void OnTriggerEnter(Collider other)
  	{

    	// do nothing if the wolf is no longer there
    	if (!firstTime || wolf == null)
			return;
    
    	// First, freeze the player
   	 	hud.PutFullScreenText(WolfText, delegate() 
    	{
        	// Puts the player back in the box once the first text is dismissed.
        	player.transform.position = wolfParalyzeBox.transform.position;

        	// Second, tell them to arm with a knife
        	hud.PutFullScreenText(ArmWithKnifeText, delegate()
        	{
        		print("Our delegate got executed! Poor delegate...");
        		wolf.GetComponent<hoMove>().StartMove();
        	});
    	});

	    // These lines run at once, before either text is dismissed. Turning off isTrigger makes
	    // the box solid, so the player cannot walk out of it.
	    player.GetComponent<CharacterMotor>().canControl = false;
    	player.transform.position = wolfParalyzeBox.transform.position;
	    wolfParalyzeBox.collider.isTrigger = false;
                                
	    player.GetComponent<WeaponHandler>().SetUpWeaponForKill(wolf.GetComponent<KillWolfWIthKnife>().KillWolf, 
				  wolf.transform.Find("STANDARD_WOLF_/Knife").gameObject);
	  
	    // Cleared last, so the encounter runs only once for this component.
	    firstTime = false;
  	}
  
  	/// <summary>
  	/// Reverses the control, collider and weapon settings made on entry.
  	/// </summary>
  	public void RestorePlayerSettings()
  	{
   		 player.GetComponent<CharacterMotor>().canControl = true;
	     wolfParalyzeBox.collider.isTrigger = true;
    	 player.GetComponent<WeaponHandler>().SetUpWeaponForKill(null, null);
  	}
}

/*
 * Shows the pit-jumping instructions full screen the first time any collider enters this trigger;
 * firstTime makes later entries do nothing.
 */
using UnityEngine;

public class BeginPits : MonoBehaviour {
  bool firstTime = true;
  string beginPitsText = "You must jump over all of the pits to get away!\n\nTo jump, hit the space key while moving.\n\n";

	// Use this for initialization
	void Start () {
	
	}
  
  private void OnTriggerEnter(Collider other)
  {
    if (firstTime)
    {
      print("We made it outta the pit!");
      GameHUD.TheGameHUD().PutFullScreenText(beginPitsText);
      firstTime = false;
    }
  }
}

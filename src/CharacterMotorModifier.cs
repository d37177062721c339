/*
 * Turns player movement off while the HTML view is shown and back on in the 3D world. Start hooks
 * two GameController events that disable or enable the motor and keyboard controller.
 */
using UnityEngine;

public class CharacterMotorModifier : MonoBehaviour {

	// Use this for initialization
	void Start () {
    CharacterMotor motor = GetComponent<CharacterMotor>();
    FPSKeyboardController keyboardController = GetComponent<FPSKeyboardController>();
    GameController controller = GameController.controller;
    
    controller.OnSwitchToHTML += () => 
    {
      motor.enabled = false;
      keyboardController.enabled = false;
    };
    
    controller.OnSwitchTo3dWorld += () => 
    {
      motor.enabled = true;
      keyboardController.enabled = true;
    };
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * Fades the rope out on request, and can play the gate's opening animation.
 */
using UnityEngine;

public class DissolveRope : MonoBehaviour {

    public GameObject gate = null;
    
    
	public void Dissolve_Rope ()
    {
        animation.Play("Fade_Out");
	}
    private void OpenGate()
    {
        gate.animation.Play("Open_Gate");
    }
}

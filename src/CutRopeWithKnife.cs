/*
 * Plays the knife cut animation, and tells the rope object to dissolve when CutRope runs.
 */
using UnityEngine;

public class CutRopeWithKnife : MonoBehaviour {

    public GameObject rope = null;

    public void ExecuteCutRopeSequence()
    {
        animation.Play("Cut_Rope");
    }

    public void CutRope()
    {
        rope.SendMessage("Dissolve_Rope");
    }
}

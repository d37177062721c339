/*
 * Keeps the tomahawk hidden until its cut sequence plays, and tells the rope object to dissolve
 * when CutRope runs.
 */
using UnityEngine;

public class CutRopeWithTomahawk : MonoBehaviour {

    public GameObject rope = null;

    void Start()
    {
        renderer.enabled = false;
    }

    public void ExecuteCutRopeSequence()
    {
        renderer.enabled = true;
        animation.Play("Cut_Rope_With_Tomahawk");
    }

    public void CutRope()
    {
        rope.SendMessage("Dissolve_Rope");
    }
}

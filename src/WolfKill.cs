/*
 * Counts arrow kills for the wolf pack: the first arrow hit kills this wolf and adds to a static
 * counter shared by all wolves. When the counter reaches GameState's wolf number,
 * WolfScene.AllWolvesDead is scheduled three seconds later. Each arrow that hits is destroyed,
 * even when the wolf was already dead.
 */
using UnityEngine;

public class WolfKill : MonoBehaviour {

	bool deadWolf;
    GameState gameState;
    /// <summary>
    /// WolfManager resets this counter to 0 for a live hunt, or sets it to the wolf count on a
    /// restore.
    /// </summary>
    public static int deadWolfCount = 0;

	void Start () {
        if (gameState == null) {
            gameState = GameState.TheState();
        }
	}


	void OnCollisionEnter (Collision collision){
		if (collision.gameObject.tag == "arrow") {

			if (deadWolf == false) {
				KillWolf ();
                ++deadWolfCount;
                // Example: with 7 wolves, the seventh distinct kill makes 7 >= 7 and schedules the
                // end of the scene.
                if (deadWolfCount >= gameState.currentNumberOfWolves) {
                    GameObject.FindWithTag("WolfTreeEmpty").GetComponent<WolfScene>().Invoke("AllWolvesDead", 3f);
                }
			}

			Object.Destroy (collision.gameObject);
		}
	}

    public void KillWolf (bool withSound = true) {
        Debug.Log("A palpable hit!");

        // Stop wolf sounds
        gameObject.SendMessage("Pause");
        audio.Stop();

        // Play wolf sound last so it doesn't get stopped
        if (withSound) {
            audio.Play();
        }

        animation["idle"].wrapMode = WrapMode.Once;
        transform.animation.CrossFade("WolfDies 2", 0.3f);
        deadWolf = true;
    }

    /// <summary>
    /// Clears the dead flag so arrows count again, but leaves the shared counter unchanged.
    /// </summary>
    public void UnkillWolf () {
        deadWolf = false;
        gameObject.SendMessage("Resume");
    }
}

/*
 * Caches every wolf-tagged object at Start. StartWolfScene then shows the first N of them, with N
 * the smaller of the cache size and GameState's wolf number, and hides the rest. It either revives
 * the shown wolves and moves the player into the wolf scene, or lays them dead silently and marks
 * the pack as already killed.
 */
using UnityEngine;

public class WolfManager : MonoBehaviour {

    GameObject[] wolves;
    GameObject[] wolf_paths;

	void Start () {
        wolves = GameObject.FindGameObjectsWithTag("wolf");
	}

    public void StartWolfScene(bool withLiveWolves = true) {

        // Example: 10 tagged wolves with 7 requested shows 7 and hides 3; 5 tagged with 7
        // requested shows all 5.
        int numberOfWolves = Mathf.Min(wolves.Length, GameState.TheState().currentNumberOfWolves);
        print("Starting wolf scene with " + numberOfWolves.ToString() + " wolves");
        int i = 0;
        for (;i < numberOfWolves; ++i) {
            wolves[i].GetComponent<SetWolfVisibility>().SetVisibility(true);
            if (withLiveWolves) {
                wolves[i].SendMessage("UnkillWolf");
                // RequireReceiver makes Unity report an error if no component on the wolf handles
                // StartMove.
                wolves[i].SendMessage("StartMove", null, SendMessageOptions.RequireReceiver);
            } else {
                wolves[i].GetComponent<WolfKill>().KillWolf(false);
            }
        }
        for (; i < wolves.Length; ++i) {
            wolves[i].GetComponent<SetWolfVisibility>().SetVisibility(false);
        }

        if (withLiveWolves) {
            WolfKill.deadWolfCount = 0;
            GameObject wolfTreeEmpty = GameObject.FindWithTag("WolfTreeEmpty");
            wolfTreeEmpty.GetComponent<WolfScene>().GoToWolfScene();
        } else {
            // Setting the counter to the number shown means the pack counts as already dead, so
            // this path does not schedule AllWolvesDead.
            WolfKill.deadWolfCount = numberOfWolves;
        }
    }

    public void KillALlWolves() {
    }
}

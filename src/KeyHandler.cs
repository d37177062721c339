/*
 * Tracks whether each of eight named keys is held by setting a flag on press and clearing it on
 * release every frame. GetKey returns false for names it does not track.
 */
using System.Collections.Generic;
using UnityEngine;


public class KeyHandler : MonoBehaviour
{
	string[] trackKeys = { "up", "down", "left", "right", "i", "j", "k", "l" };

	private Dictionary<string, bool> keyOn = new Dictionary<string, bool>();


	void Start () {
		foreach(var key in trackKeys) {
			keyOn[key] = false;
		}
	}

	void Update () {
		foreach(var key in trackKeys) {
			if(Input.GetKeyDown(key)) {
				keyOn[key] = true;
			}
			else if(Input.GetKeyUp(key)) {
				keyOn[key] = false;
			}
		}
	}

	public bool GetKey(string key) {
		return keyOn.ContainsKey(key) ? keyOn[key] : false;
	}
}

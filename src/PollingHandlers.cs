using UnityEngine;

/// <summary>
/// Calls every added handler once per frame, in the order they were added. Removing a handler that
/// was never added changes nothing.
/// </summary>
public class PollingHandlers : MonoBehaviour {
	public delegate void PollingHandler();
	
	private PollingHandler handlers;
	
	public void AddHandler(PollingHandler h) {
		handlers += h;
	}

	public void RemoveHandler(PollingHandler h) {
		handlers -= h;
	}

	public void RemoveAllHandlers() {
		handlers = null;
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		if (handlers != null) { handlers(); }
	}
}

// Stand-in for SWS (Simple Waypoint System) hoMove; not the real package. Walks this object along
// the waypoints the scene sets, facing the next one, and sends a message at a waypoint when the
// scene gives one.
using UnityEngine;

public class hoMove : MonoBehaviour
{
	// The path, walked in order.
	public Transform[] waypoints;
	// Units per second.
	public float speed = 5f;
	// messages[i], when set, is sent with gameObject.SendMessage on reaching waypoints[i].
	public string[] messages;

	int next;
	bool moving;
	bool paused;

	// Puts the object on waypoint 0 (sending its message) and walks on from there.
	public void StartMove()
	{
		if (waypoints == null || waypoints.Length == 0) return;
		paused = false;
		moving = true;
		next = 0;
		transform.position = waypoints[0].position;
		Arrive();
	}

	public void Stop()
	{
		moving = false;
		paused = false;
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	void Update()
	{
		if (!moving || paused || waypoints == null || next >= waypoints.Length) return;
		Vector3 target = waypoints[next].position;
		Vector3 toTarget = target - transform.position;
		Vector3 flat = new Vector3(toTarget.x, 0f, toTarget.z);
		if (flat.magnitude > 1e-4f) transform.rotation = Quaternion.LookRotation(flat);
		float stepLength = speed * Time.deltaTime;
		if (toTarget.magnitude <= stepLength)
		{
			transform.position = target;
			Arrive();
		}
		else
		{
			transform.position = transform.position + toTarget.normalized * stepLength;
		}
	}

	// At waypoints[next]: moves on (or ends the walk at the last one), then sends its message, so
	// a handler may Stop or StartMove again.
	void Arrive()
	{
		int reached = next;
		if (next + 1 < waypoints.Length) next++;
		else moving = false;
		if (messages != null && reached < messages.Length && !string.IsNullOrEmpty(messages[reached]))
			gameObject.SendMessage(messages[reached]);
	}
}

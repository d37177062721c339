// Stand-in for the spline package (Spline, SplineNode, SplineUtilities.SplineUtils); not the real
// package. The spline runs piecewise-linearly through the child transforms in child order, and the
// parameter 0..1 is spread over its length.
using UnityEngine;

public class Spline : MonoBehaviour
{
	// Position at parameter t (clamped to 0..1); with no nodes, this object's own position.
	public Vector3 GetPositionOnSpline(float t)
	{
		int i; float f;
		if (!Locate(t, out i, out f)) return transform.position;
		Transform[] n = Nodes();
		if (i + 1 >= n.Length) return n[i].position;
		return Vector3.Lerp(n[i].position, n[i + 1].position, f);
	}

	// A rotation looking along the segment at t, up being world up; this object's own rotation
	// when the spline has no length.
	public Quaternion GetOrientationOnSpline(float t)
	{
		int i; float f;
		Transform[] n = Nodes();
		if (!Locate(t, out i, out f) || n.Length < 2) return transform.rotation;
		if (i + 1 >= n.Length) i = n.Length - 2;
		Vector3 tangent = n[i + 1].position - n[i].position;
		if (tangent.magnitude < 1e-6f) return transform.rotation;
		return Quaternion.LookRotation(tangent);
	}

	// The nodes' SplineNode.customValue (0 for a node without one) interpolated at t.
	public float GetCustomValueOnSpline(float t)
	{
		int i; float f;
		if (!Locate(t, out i, out f)) return 0f;
		Transform[] n = Nodes();
		float a = CustomValue(n[i]);
		if (i + 1 >= n.Length) return a;
		return a + (CustomValue(n[i + 1]) - a) * f;
	}

	// Parameter of the point on the spline closest to p.
	public float GetClosestPointParam(Vector3 p)
	{
		return GetClosestPointParam(p, 5, 0f, 1f, 0.01f);
	}

	// Samples start..end every step, then refines round the best sample `iterations` times, each
	// time over one step either side with a step ten times finer.
	public float GetClosestPointParam(Vector3 p, int iterations, float start, float end, float step)
	{
		if (step <= 0f) step = 0.01f;
		if (end < start) { float s = start; start = end; end = s; }
		float best = Sample(p, start, end, step, start);
		for (int k = 0; k < iterations; k++)
		{
			best = Sample(p, System.Math.Max(start, best - step), System.Math.Min(end, best + step), step / 10f, best);
			step /= 10f;
		}
		return best;
	}

	float Sample(Vector3 p, float from, float to, float step, float best)
	{
		float bestDistance = Vector3.Distance(p, GetPositionOnSpline(best));
		for (float t = from; ; t += step)
		{
			if (t > to) t = to;
			float d = Vector3.Distance(p, GetPositionOnSpline(t));
			if (d < bestDistance) { bestDistance = d; best = t; }
			if (t >= to) break;
		}
		return best;
	}

	Transform[] Nodes()
	{
		Transform[] n = new Transform[transform.childCount];
		for (int i = 0; i < n.Length; i++) n[i] = transform.GetChild(i);
		return n;
	}

	static float CustomValue(Transform node)
	{
		SplineNode sn = node.GetComponent<SplineNode>();
		return sn != null ? sn.customValue : 0f;
	}

	// Finds the segment (start node index) and the fraction along it for parameter t; false when
	// there are no nodes.
	bool Locate(float t, out int index, out float fraction)
	{
		index = 0; fraction = 0f;
		Transform[] n = Nodes();
		if (n.Length == 0) return false;
		if (n.Length == 1) return true;
		float total = 0f;
		for (int i = 0; i + 1 < n.Length; i++) total += Vector3.Distance(n[i].position, n[i + 1].position);
		if (total <= 0f) return true;
		float along = Mathf.Clamp01(t) * total;
		for (int i = 0; i + 1 < n.Length; i++)
		{
			float len = Vector3.Distance(n[i].position, n[i + 1].position);
			if (along <= len || i + 2 == n.Length)
			{
				index = i;
				fraction = len > 0f ? Mathf.Clamp01(along / len) : 0f;
				return true;
			}
			along -= len;
		}
		return true;
	}
}

// Optional per-node data: the value GetCustomValueOnSpline interpolates.
public class SplineNode : MonoBehaviour
{
	public float customValue;
}

namespace SplineUtilities
{
	public static class SplineUtils
	{
		// Brings v into start..end: Loop repeats, PingPong goes back and forth, every other mode
		// (Once, Clamp, ClampForever, Default) clamps.
		public static float WrapValue(float v, float start, float end, WrapMode mode)
		{
			float length = end - start;
			if (length <= 0f) return start;
			if (mode == WrapMode.Loop) return start + Mathf.Repeat(v - start, length);
			if (mode == WrapMode.PingPong) return start + Mathf.PingPong(v - start, length);
			return Mathf.Clamp(v, start, end);
		}
	}
}

// Stand-in for Mixamo's RootMotionComputer; not the real package. deltaPosition is how far the
// clips now weighted on this object's Animation moved the root this frame, in local space, each
// clip moving at its AnimationClip.rootMotionVelocity (set by the scene).
using UnityEngine;

public enum RootMotionComputationMode
{
	XZTranslation,
	ZTranslation
}

public class RootMotionComputer : MonoBehaviour
{
	// Set by the callers, which call ComputeRootMotion themselves and apply deltaPosition.
	public bool applyMotion = true;
	public bool isManagedExternally;
	public RootMotionComputationMode computationMode = RootMotionComputationMode.XZTranslation;
	// Local-space root displacement of the last ComputeRootMotion.
	public Vector3 deltaPosition;

	Animation anim;

	public void Initialize()
	{
		anim = animation;
		deltaPosition = Vector3.zero;
	}

	// Sums weight * speed * rootMotionVelocity * Time.deltaTime over the enabled states with
	// weight, keeping x and z (XZTranslation) or only z (ZTranslation).
	public void ComputeRootMotion()
	{
		if (anim == null) anim = animation;
		Vector3 sum = Vector3.zero;
		if (anim != null)
		{
			foreach (AnimationState state in anim)
			{
				if (!state.enabled || state.weight <= 0f || state.clip == null) continue;
				sum = sum + state.clip.rootMotionVelocity * (state.weight * state.speed * Time.deltaTime);
			}
		}
		if (computationMode == RootMotionComputationMode.XZTranslation) sum = new Vector3(sum.x, 0f, sum.z);
		else if (computationMode == RootMotionComputationMode.ZTranslation) sum = new Vector3(0f, 0f, sum.z);
		deltaPosition = sum;
	}
}

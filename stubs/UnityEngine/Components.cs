// Stand-in for the Unity engine's built-in components (animation, audio, cameras, renderers,
// colliders, Rigidbody, CharacterController, Terrain); not the real engine. Audio, cameras and
// renderers are state only; animation keeps clip times and weights and sends clip events; bodies
// and controllers move by plain arithmetic over a flat ground at the terrain's height.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8, Clamp = 1 }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
		public readonly List<AnimationEvent> events = new List<AnimationEvent>();
		/// <summary>How fast the clip moves its root, in local space (read by the root motion stand-in).</summary>
		public Vector3 rootMotionVelocity;

		public AnimationClip(string name, float length = 1f) { this.name = name; this.length = length; }

		public void AddEvent(AnimationEvent e) => events.Add(e);
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public int layer;
		public WrapMode wrapMode;
		public float speed = 1f, weight, time;
		public bool enabled;

		public float length => clip.length;
		public float normalizedTime { get => time / length; set => time = value * length; }
	}

	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		List<string> queue = new List<string>();

		public AnimationClip clip;
		public WrapMode wrapMode;

		public void AddClip(AnimationClip clip, string newName) =>
			states[newName] = new AnimationState { clip = clip, name = newName };

		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : null;

		public AnimationClip GetClip(string name) => this[name]?.clip;

		public System.Collections.IEnumerator GetEnumerator() => states.Values.ToList().GetEnumerator();

		public bool IsPlaying(string name) => this[name]?.enabled == true;

		internal override void OnCloned()
		{
			states = states.ToDictionary(p => p.Key, p => (AnimationState)p.Value.MemberwiseCloneState());
			queue = new List<string>();
		}

		/// <summary>Starts the clip from its beginning and stops the others of its layer.</summary>
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null)
				return false;
			foreach (AnimationState other in states.Values.Where(o => o.layer == s.layer && o != s))
			{
				other.enabled = false;
				other.weight = 0;
			}
			s.enabled = true;
			s.weight = 1;
			s.time = 0;
			return true;
		}

		public void CrossFade(string name, float fadeLength = 0.3f)
		{
			if (!IsPlaying(name))
				Play(name);
			else
				foreach (AnimationState other in states.Values.Where(o => o.layer == this[name].layer && o.name != name))
					other.enabled = false;
		}

		public void Blend(string name, float targetWeight, float fadeLength)
		{
			AnimationState s = this[name];
			s.enabled = true;
			s.weight = targetWeight;
		}

		/// <summary>Puts every playing clip of the layer at the same point of its cycle.</summary>
		public void SyncLayer(int layer)
		{
			var playing = states.Values.Where(s => s.layer == layer && s.enabled).ToList();
			foreach (AnimationState s in playing)
				s.normalizedTime = playing[0].normalizedTime;
		}

		public void PlayQueued(string name) => queue.Add(name);
		public void CrossFadeQueued(string name) => queue.Add(name);

		public void Stop()
		{
			foreach (AnimationState s in states.Values)
			{
				s.enabled = false;
				s.time = 0;
			}
			queue.Clear();
		}

		/// <summary>Moves each playing clip on, sends the events it passes and ends the clips that do not loop.</summary>
		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.Values.Where(s => s.enabled).ToList())
			{
				float before = s.time;
				s.time += dt * s.speed;
				foreach (AnimationEvent e in s.clip.events.Where(e => e.time > before && e.time <= s.time))
					gameObject.SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
				if (s.time < s.length)
					continue;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
				if (mode == WrapMode.Loop)
					s.time -= s.length;
				else if (mode == WrapMode.ClampForever)
					s.time = s.length;
				else
				{
					s.enabled = false;
					s.time = 0;
				}
			}
			if (queue.Count > 0 && !states.Values.Any(s => s.enabled && s.time < s.length))
			{
				string next = queue[0];
				queue.RemoveAt(0);
				Play(next);
			}
		}
	}

	static class AnimationStateCopy
	{
		internal static AnimationState MemberwiseCloneState(this AnimationState s) => new AnimationState
		{
			clip = s.clip, name = s.name, layer = s.layer, wrapMode = s.wrapMode, speed = s.speed,
			weight = s.weight, time = s.time, enabled = s.enabled
		};
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool ignoreListenerVolume;
		public bool isPlaying;
		/// <summary>The last clip played with PlayOneShot.</summary>
		public AudioClip lastOneShot;

		public void Play() => isPlaying = true;
		public void Pause() => isPlaying = false;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
	}

	public class AudioListener : Behaviour { }

	public class Camera : Behaviour { }

	public class Material : Object
	{
		public Color color;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		internal override void OnCloned() => material = new Material { color = material.color };
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class Collision
	{
		public Collision(GameObject other) { gameObject = other; }

		public GameObject gameObject { get; }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic, useGravity;
		public Vector3 velocity;

		internal void Advance(float dt)
		{
			if (isKinematic)
				return;
			if (useGravity)
				velocity += new Vector3(0, -9.81f, 0) * dt;
			transform.position += velocity * dt;
		}
	}

	/// <summary>Moves its object over a flat ground at the active terrain's height (0 without one).</summary>
	public class CharacterController : Collider
	{
		public float slopeLimit = 45f;
		public bool isGrounded { get; private set; }

		public void Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			float ground = Terrain.activeTerrain == null ? 0 : Terrain.activeTerrain.SampleHeight(p);
			isGrounded = p.y <= ground + 1e-3f;
			if (isGrounded)
				p.y = ground;
			transform.position = p;
		}

		/// <summary>Moves by the speed over the frame, along the ground.</summary>
		public bool SimpleMove(Vector3 speed)
		{
			Move(new Vector3(speed.x, 0, speed.z) * Time.deltaTime + new Vector3(0, -1, 0));
			return isGrounded;
		}
	}

	public class Terrain : Component
	{
		public static Terrain activeTerrain { get; private set; }

		internal override void OnAdded() => activeTerrain = this;

		public float SampleHeight(Vector3 worldPosition) => 0f;
	}
}

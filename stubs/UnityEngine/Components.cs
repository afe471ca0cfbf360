// Stand-in for the Unity engine (not Unity's code): its built-in components. Renderers, sprites,
// text, particles, 2D colliders and bodies hold data only (forces are kept, no physics is
// simulated); Camera maps screen points; Animation runs named clips of a given length.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class Texture : Object { }

	public enum TextureFormat { ARGB32 }

	public class Texture2D : Texture
	{
		/// <summary>
		/// Pixels are kept nowhere in this stub: SetPixel and Apply do nothing, unlike Unity, where
		/// Apply uploads the pixels set.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		public Vector2 center;

		internal bool Contains(Vector2 p)
		{
			Vector3 s = transform.lossyScale;
			Vector3 pos = transform.position;
			float cx = pos.x + center.x * s.x, cy = pos.y + center.y * s.y;
			float hw = System.Math.Abs(size.x * s.x) / 2f, hh = System.Math.Abs(size.y * s.y) / 2f;
			return p.x >= cx - hw && p.x <= cx + hw && p.y >= cy - hh && p.y <= cy + hh;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 force;

		public void AddForce(Vector2 f) { force = force + f; }

		/// <summary>
		/// The position is ignored in this stub, unlike Unity, where a force applied off the centre
		/// of mass also adds torque.
		/// </summary>
		public void AddForceAtPosition(Vector2 f, Vector2 position) { force = force + f; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 3f;

		public static Camera main
		{
			// Found by the object name Main Camera here, unlike Unity, which returns the first
			// enabled camera tagged MainCamera.
			get
			{
				GameObject go = GameObject.Find("Main Camera");
				return go ? go.GetComponent<Camera>() : null;
			}
		}

		float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
	}

	public class AnimationState
	{
		public string name;
		public float length;
		public bool loop;
		public float speed = 1f;
		internal float time;
		internal bool playing;
	}

	public class Animation : Behaviour
	{
		public bool playAutomatically = true;
		internal List<AnimationState> clips = new List<AnimationState>();

		// The host's part: the clips that the editor would have given the component.
		public void AddClip(string clipName, float length, bool loop)
		{
			clips.Add(new AnimationState { name = clipName, length = length, loop = loop });
		}

		public AnimationState this[string clipName]
		{
			get { return clips.Find(s => s.name == clipName); }
		}

		public bool isPlaying { get { return clips.Exists(s => s.playing); } }

		/// <summary>
		/// Plays the first added clip in this stub; Unity plays the component's default clip.
		/// </summary>
		public bool Play()
		{
			return clips.Count > 0 && Play(clips[0].name);
		}

		public bool Play(string clipName)
		{
			AnimationState state = this[clipName];
			if (state == null) return false;
			foreach (AnimationState s in clips)
			{
				if (s != state) s.playing = false;
			}
			if (!state.playing) state.time = 0f;
			state.playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in clips)
			{
				s.playing = false;
				s.time = 0f;
			}
		}

		internal void Advance(float dt)
		{
			foreach (AnimationState s in clips)
			{
				if (!s.playing) continue;
				s.time += dt * s.speed;
				if (!s.loop && s.time >= s.length) s.playing = false;
			}
		}

		internal override void Copied()
		{
			List<AnimationState> copies = new List<AnimationState>();
			foreach (AnimationState s in clips)
			{
				copies.Add(new AnimationState { name = s.name, length = s.length, loop = s.loop, speed = s.speed });
			}
			clips = copies;
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		internal Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string key, bool value) { bools[key] = value; }

		internal override void Copied() { bools = new Dictionary<string, bool>(bools); }
	}

	public class AudioClip : Object { }

	// A source that plays a clip prints it: the speaker's stand-in.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1f;
		private bool playing;

		public void Play()
		{
			playing = true;
			if (clip != null && !mute && volume > 0f) Engine.Print(loop ? "bgm" : "se", clip.name);
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			if (oneShot != null && !mute && volume * volumeScale > 0f) Engine.Print("se", oneShot.name);
		}

		public void Stop()
		{
			if (playing && loop && clip != null) Engine.Print("bgm", "stop");
			playing = false;
		}
	}
}

// Stand-in for the game engine's built-in components, kept as plain state with no device behind them (UnityEngine Camera, Renderer, Collider, AudioSource, Animator, Animation, ParticleSystem, Gizmos).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) {
						return c;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Returns the point unchanged, whereas Unity maps a screen point through the camera's
		/// projection into world space.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class Renderer : Behaviour { }
	public class MeshRenderer : Renderer { }
	public class Collider : Behaviour { }
	public class BoxCollider : Collider { }
	public class AudioSource : Behaviour
	{
		public void Play()
		{
			// Only prints a line with the object's name; Unity would start the clip playing
			// through the audio system.
			Console.WriteLine("audio: AudioSource Play " + name);
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool value; return bools.TryGetValue(name, out value) && value; }
	}

	public class AnimationClip : Object { }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		[SerializeField] string playing;

		public bool isPlaying { get { return !string.IsNullOrEmpty(playing); } }

		public bool Play() { playing = clip != null ? clip.name : "default"; return true; }
		public bool Play(string animation) { playing = animation; return true; }
		public void Stop() { playing = null; }
	}

	public class ParticleSystem : Component
	{
		[SerializeField] bool playing;
		public bool playOnAwake;
		public bool enableEmission = true;
		public float emissionRate = 10;
		public float startSize = 1;

		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }

		void Awake()
		{
			playing |= playOnAwake;
		}
	}

	public static class Gizmos
	{
		public static Color color;

		public static void DrawSphere(Vector3 center, float radius) { }
	}
}

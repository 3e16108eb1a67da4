using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Shorthands for the scene builders: objects, children, components and prefabs.
	/// </summary>
	public static class Build
	{
		/// <summary>The current scene's prefabs by name, for the inspector's object fields.</summary>
		public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

		public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, string tag = null, bool active = true)
		{
			GameObject go = new GameObject(name);
			return Setup(go, parent, x, y, tag, active);
		}

		/// <summary>A prefab: made outside the scene; no lookup finds it and it never wakes.</summary>
		public static GameObject Prefab(string name, string tag = null)
		{
			GameObject go = Player.Prefab(name);
			Prefabs[name] = go;
			return Setup(go, null, 0, 0, tag, true);
		}

		static GameObject Setup(GameObject go, GameObject parent, float x, float y, string tag, bool active)
		{
			if (parent != null) {
				go.transform.parent = parent.transform;
			}
			go.transform.localPosition = new Vector3(x, y, 0);
			if (tag != null) {
				go.tag = tag;
			}
			if (!active) {
				go.SetActive(false);
			}
			return go;
		}

		public static T Add<T>(this GameObject go, Action<T> init = null) where T : Component
		{
			T c = go.AddComponent<T>();
			if (init != null) {
				init(c);
			}
			return c;
		}

		/// <summary>A tappable object: a box collider, enabled or not.</summary>
		public static GameObject Tappable(this GameObject go, bool enabled = true)
		{
			go.AddComponent<BoxCollider>().enabled = enabled;
			return go;
		}

		public static GameObject Text(this GameObject go, string text = "")
		{
			go.AddComponent<tk2dTextMesh>().text = text;
			return go;
		}

		public static GameObject Sprite(this GameObject go, string sprite)
		{
			go.AddComponent<tk2dSprite>().SetSprite(sprite);
			return go;
		}

		public static GameObject Particles(this GameObject go)
		{
			go.AddComponent<ParticleSystem>();
			return go;
		}

		public static GameObject Child(this GameObject go, string path)
		{
			Transform t = go.transform.Find(path);
			return t == null ? null : t.gameObject;
		}
	}
}

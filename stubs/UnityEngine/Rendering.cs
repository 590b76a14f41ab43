// Stand-in for Unity's rendering side: Camera, Animator, Texture2D with real pixels, Sprite,
// SpriteRenderer, TextMesh, and WWW (no network: an http(s) request ends in an error unless a
// stand-in host answers it). Nothing is drawn; the host prints what the objects hold.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>
		/// The first active camera of the loaded scenes.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.LiveObjects())
				{
					Camera c = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
					if (c != null) return c;
				}
				return null;
			}
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name; }
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public string state = string.Empty;

		public void Play(string stateName) { state = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }
	}

	public class Texture2D : Object
	{
		Color[] pixels;
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			name = string.Empty;
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
			pixels = (Color[])colors.Clone();
		}

		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, name = texture.name };
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	/// <summary>
	/// Finishes on the next frame. There is no network: an http(s) URL ends in an error unless a
	/// stand-in host answers it (the Facebook picture).
	/// </summary>
	public class WWW
	{
		/// <summary>
		/// Stand-in hosts: each may answer a URL with a texture, else returns null.
		/// </summary>
		public static readonly List<Func<string, Texture2D>> Hosts = new List<Func<string, Texture2D>>();

		public string url { get; private set; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public Texture2D texture { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			Engine.Post(() =>
			{
				foreach (Func<string, Texture2D> host in Hosts)
					if (texture == null) texture = host(url);
				if (texture == null) error = "Could not resolve host: no network here";
				isDone = true;
			});
		}
	}
}

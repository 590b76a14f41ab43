// Host: plays the Unity editor's part of building a scene. Helpers make objects by path, add the
// components and set their inspector references. Art is blank placeholders.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Each helper finds or makes its object by path and reuses any component of the asked type
	/// already there. Calling two helpers on one path therefore stacks their components on a single
	/// object.
	/// </summary>
	static class Builder
	{
		/// <summary>
		/// The object at a path, made with its missing parents.
		/// </summary>
		public static GameObject Obj(string path, bool active = true)
		{
			// Walks the path one name at a time. The first name is matched among the scene roots,
			// and later names among the children of the object found before; any name not found
			// gets a new object there. For "Canvas/Fade" with only "Canvas" present, the root is
			// found and "Fade" is made as its child.
			Transform parent = null;
			GameObject go = null;
			foreach (string part in path.Split('/'))
			{
				Transform found = parent == null ? Root(part) : parent.FindChild(part);
				go = found == null ? new GameObject(part) : found.gameObject;
				// A new first-level object is given a null parent, so it stays at the root.
				if (found == null) go.transform.SetParent(parent);
				parent = go.transform;
			}
			// Only the last object of the path takes the active flag; parents made on the way keep
			// their default state.
			go.SetActive(active);
			return go;
		}

		static Transform Root(string name)
		{
			// If several roots share the name, the first one listed wins.
			foreach (GameObject go in Session.Roots()) if (go.name == name) return go.transform;
			return null;
		}

		public static T Add<T>(string path, bool active = true) where T : Component
		{
			GameObject go = Obj(path, active);
			// This reuse is what lets Send put both button components on one object. It also means
			// a second Click on the same path adds another listener to the same button.
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}

		public static Text Label(string path, string text = "", bool active = true)
		{
			Text t = Add<Text>(path, active);
			t.text = text;
			return t;
		}

		public static Image Picture(string path, string spriteName = null)
		{
			Image image = Add<Image>(path);
			// With no sprite name the image keeps whatever sprite it already had.
			if (spriteName != null) image.sprite = Blank(spriteName);
			return image;
		}

		/// <summary>
		/// A button that sends a message with a string parameter, through the project's Button.
		/// </summary>
		public static GameObject Send(string path, GameObject target, string message, string parameter = null, bool active = true)
		{
			UnityEngine.UI.Button ui = Add<UnityEngine.UI.Button>(path, active);
			global::Button b = Add<global::Button>(path, active);
			b.target = target;
			b.message = message;
			b.parameter = parameter;
			// The project's Button keeps a reference to the UI button on the same object.
			b.button = ui;
			return ui.gameObject;
		}

		/// <summary>
		/// A button whose onClick calls a handler with typed arguments.
		/// </summary>
		public static UnityEngine.UI.Button Click(string path, Action onClick, bool active = true)
		{
			UnityEngine.UI.Button ui = Add<UnityEngine.UI.Button>(path, active);
			ui.onClick.AddListener(onClick);
			return ui;
		}

		public static Animator Anim(string path, string state, bool active = true)
		{
			Animator a = Add<Animator>(path, active);
			a.state = state;
			return a;
		}

		public static PopUp Popup(string path)
		{
			PopUp p = Add<PopUp>(path);
			// The pop-up starts in the "Close" state, which Session treats as hiding this object
			// and everything below it.
			p.anim = Anim(path, "Close");
			return p;
		}

		public static Sprite Blank(string name, int size = 4)
		{
			Texture2D t = Texture(name, size);
			// The sprite covers the whole square texture, pivots at its center and uses 100 pixels
			// per unit, so the default 4-pixel sprite is 0.04 units wide.
			return Sprite.Create(t, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f), 100f);
		}

		public static Texture2D Texture(string name, int size)
		{
			Texture2D t = new Texture2D(size, size);
			t.name = name;
			return t;
		}

		public static Sprite[] Blanks(string prefix, int count)
		{
			Sprite[] sprites = new Sprite[count];
			// Textures are named prefix plus index, e.g. "card0" to "card51" for a count of 52.
			for (int i = 0; i < count; i++) sprites[i] = Blank(prefix + i);
			return sprites;
		}

		/// <summary>
		/// Sets a private serialized field, as the inspector does.
		/// </summary>
		public static void Field(object target, string name, object value)
		{
			// Instance fields of any visibility are searched. A name the type lacks gives a null
			// field, and the SetValue call then throws.
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		public static GameObject Camera(params Type[] components)
		{
			GameObject cam = Obj("Main Camera");
			cam.AddComponent<UnityEngine.Camera>();
			// The components are added in the order given, and the scene code reads them back from
			// the returned camera.
			foreach (Type t in components) cam.AddComponent(t);
			return cam;
		}

		public static FadeEffect Fade()
		{
			FadeEffect fade = Add<FadeEffect>("Canvas/Fade");
			fade.image = Add<Image>("Canvas/Fade");
			// The fade image starts fully transparent black and disabled, so Session's screen
			// listing leaves it out.
			fade.image.color = new Color(0, 0, 0, 0);
			fade.image.enabled = false;
			return fade;
		}

		public static TeenPattiUI.MessageBox MessageBox(string path = "Canvas/MessageBox", GameObject closeTarget = null, string closeMessage = null)
		{
			TeenPattiUI.MessageBox box = Add<TeenPattiUI.MessageBox>(path);
			box.popUp = Popup(path);
			box.msgText = Label(path + "/Text");
			box.buttonPanel = Obj(path + "/Buttons");
			// By default the Yes and No buttons just hide the box.
			box.btnLeft = Click(path + "/Buttons/Yes", () => box.Hide());
			box.btnRight = Click(path + "/Buttons/No", () => box.Hide());
			box.loadingCircle = Picture(path + "/Loading", "loading").gameObject;
			// With no close target the close button hides the box directly; otherwise it sends
			// closeMessage to closeTarget with no parameter.
			if (closeTarget == null) box.btnClose = Click(path + "/Close", () => box.Hide());
			else box.btnClose = Send(path + "/Close", closeTarget, closeMessage).GetComponent<UnityEngine.UI.Button>();
			return box;
		}
	}
}

// Stand-in for UnityEngine.UI: Text, Image, InputField and Button with onClick.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class InputField : MonoBehaviour
	{
		/// <summary>
		/// A plain field here: setting it fires no onValueChanged, unlike Unity's InputField.text.
		/// </summary>
		public string text = string.Empty;
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			readonly List<Action> listeners = new List<Action>();
			public void AddListener(Action call) { listeners.Add(call); }
			public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
		}
	}
}

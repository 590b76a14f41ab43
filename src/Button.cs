/*
 * Passes the linked UI button's clicks to the target as a named SendMessage with a string
 * argument; the message is ignored if no receiver exists.
 */
using UnityEngine;

public class Button : MonoBehaviour {

	public GameObject target;
	public string message;
	public string parameter;
	public UnityEngine.UI.Button button;

	void Start() {
		if (button) {
			button.onClick.AddListener(() => {
				OnClick();	
			});
		}
	}

	void OnClick() {
		if (target) {
			target.SendMessage(message, parameter, SendMessageOptions.DontRequireReceiver);
		}
	}
}

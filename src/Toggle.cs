/*
 * A checkbox that flips its own state on each button click, shows or hides the check mark to
 * match, then raises OnClick. SetToggleStatus sets the state without raising OnClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class Toggle : MonoBehaviour
{
	public Image checkMark;
	public UnityEngine.UI.Button button;
	public bool IsOn
	{
		get
		{
			return isOn;
		}
	}
	public UnityEngine.UI.Button.ButtonClickedEvent OnClick;
	bool isOn;
	
	// Use this for initialization
	void Start ()
	{
		if (checkMark == null)
		{
			// If no Image is assigned, it uses the one on the second child.
			checkMark = transform.GetChild(1).GetComponent<Image>();
		}
		if (button == null)
		{
			button = gameObject.GetComponent<UnityEngine.UI.Button>();
		}
		button.onClick.AddListener(() => ToggleButtonOverride());
	}

	void ToggleButtonOverride ()
	{
		isOn = isOn == true? false: true;
		checkMark.enabled = isOn;

		if (OnClick != null)
			OnClick.Invoke();

	}

	public void SetToggleStatus (bool status)
	{
		isOn = status;
		checkMark.enabled = isOn;
	}
}

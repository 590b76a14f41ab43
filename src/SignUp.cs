/*
 * Validates a guest nickname and avatar choice, stores them in PlayerProfile, sends
 * BtnRegisterNewGuest to authTarget and hides itself. The name needs at least five characters,
 * must not start with a digit and may contain only ASCII letters, digits and square brackets;
 * otherwise the error text is shown.
 */
using UnityEngine;
using UnityEngine.UI;


public class SignUp : MonoBehaviour
{
	const int MAX_LENGTH = 12;
	public GameObject authTarget;
	public InputField inputField;
	public Image avatarField;
	public Sprite[] avatarSprites;
	public Text errorText;

	string authMessage = "BtnRegisterNewGuest";
	int avatar_Index;

	void RegisterGuest()
	{
		if (!string.IsNullOrEmpty(inputField.text) && inputField.text.Length >= 5 && !IsFirstWordNumber(inputField.text) && IsContainOnlyAlphaNum(inputField.text))
		{
			// With no authTarget, a valid name is neither saved nor cleared, and no error is
			// shown.
			if (authTarget != null)
			{
				PlayerProfile.Nickname = inputField.text;
				PlayerProfile.AvatarIndex = avatar_Index;
				authTarget.SendMessage(authMessage, SendMessageOptions.DontRequireReceiver);
				inputField.text = string.Empty;
				gameObject.SetActive(false);
			}
		}
		else
		{
			errorText.text = "Nickname is invalid";
		}
	}

	void OnAvatarChange (string index)
	{
		int r = 0;
		// A non-numeric index parses as 0, which selects the first sprite.
		int.TryParse(index, out r);
		avatar_Index = r;
		avatarField.sprite = avatarSprites[r];
	}

	void ClosePanel ()
	{
		GetComponent<Animator>().Play("CloseLoginPanel");
		BackButtonManager._instance.RemoveDialogBox(gameObject);
	}

	bool IsFirstWordNumber(string text)
	{
		System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(text, @"^\d");
		return (matches.Count > 0) ? true : false;
	}

	bool IsContainOnlyAlphaNum (string text)
	{
		System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(text, @"^[A-Za-z0-9\[\]]*$");
		return (matches.Count > 0) ? true : false;
	}
}

/*
 * Opens or closes the help panel by playing its animation states, and registers it with
 * BackButtonManager while open. open decides which way ToggelHelpPanel goes.
 */
using UnityEngine;

public class HelpPanel : MonoBehaviour
{
	public Animator animController;

	bool open;

	void OpenPanel ()
	{
		animController.Play("OpenHelpPanel");
		BackButtonManager._instance.AddDialogBoxes(gameObject);
		open = true;
	}

	void ClosePanel ()
	{
		animController.Play("CloseHelpPanel");
		BackButtonManager._instance.RemoveDialogBox(gameObject);
		open = false;
	}

	void ToggelHelpPanel ()
	{
		if (open)
		{
			ClosePanel();
		}
		else
		{
			OpenPanel();
		}
	}
}

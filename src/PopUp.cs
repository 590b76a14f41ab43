/*
 * Opens and closes a panel by playing its Open and Close animation states, and ignores a repeat
 * call in the same direction. It can register the panel with BackButtonManager while open;
 * isAddToQueue records whether that happened, so closing removes it only in that case.
 */
using UnityEngine;

public class PopUp : MonoBehaviour
{
	public Animator anim;
	public bool IsOpen
	{
		get {
			return isOpen;
		}
	}

	bool isOpen;
	bool isAddToQueue;

	public void Awake()
	{
		isOpen = false;
	}

	public void OpenPanel (bool addToQueue = true)
	{
		if (isOpen)
		{
			return;
		}

		isOpen = true;

		// If no BackButtonManager exists, registration is skipped without error.
		if (addToQueue)
		{
			AddToBackButtonQueue();
		}

		anim.Play("Open");
	}

	public void ClosePanel ()
	{
		if (!isOpen)
		{
			return;
		}

		if (isAddToQueue)
		{
			RemoveFromBackButtonQueue();
		}

		isOpen = false;
		anim.Play("Close");
	}

	public void TogglePanel ()
	{
		if (isOpen)
		{
			ClosePanel();
		}
		else
		{
			OpenPanel();
		}
	}

	void AddToBackButtonQueue ()
	{
		if (BackButtonManager._instance != null)
		{
			BackButtonManager._instance.AddDialogBoxes(gameObject);
			isAddToQueue = true;
		}
	}

	void RemoveFromBackButtonQueue ()
	{
		if (BackButtonManager._instance != null)
		{
			BackButtonManager._instance.RemoveDialogBox(gameObject);
			isAddToQueue = false;
		}
	}
}

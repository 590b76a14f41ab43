/*
 * Keeps a stack of open dialog panels and routes the Escape key. Escape sends ClosePanel to the
 * panel added most recently, or sends BtnBack to this GameObject's components when the stack is
 * empty. AddDialogBoxes toggles a panel in or out of the stack, and RemoveDialogBox only removes.
 * _instance keeps the first live instance and is cleared on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackButtonManager : MonoBehaviour
{
	public static BackButtonManager _instance;
	List<GameObject> openedDialogBoxes = new List<GameObject>();

	void Awake()
	{
		// A later instance does not replace the stored one, but it still handles Escape with its
		// own list.
		if(_instance == null)
			_instance = this;	
		
		openedDialogBoxes.Clear();
	}

	void OnDestroy()
	{
		_instance = null;	
	}

	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// The last entry is the most recently opened panel, so Escape closes panels in reverse
			// order of opening.
			GameObject goToClose = openedDialogBoxes.Count == 0 ? null : openedDialogBoxes[openedDialogBoxes.Count-1];
			if(goToClose ==null)
			{
				this.SendMessage("BtnBack");
			}else{
				goToClose.SendMessage("ClosePanel");
			}
		}
	}
	
	/// <summary>
	/// A second call for the same panel removes it. GameObject.Find returns null for an unknown
	/// path, and a null entry on top makes Escape send BtnBack.
	/// </summary>
	public void AddDialogBoxes(string dialogBoxName)
	{
		GameObject goToAdd = GameObject.Find(dialogBoxName);
		if(!openedDialogBoxes.Contains(goToAdd))
		{
			openedDialogBoxes.Add(goToAdd);
		}else{
            openedDialogBoxes.Remove(goToAdd);
        }
	}

    public void AddDialogBoxes(GameObject dialogBoxObject)
    {
        if (!openedDialogBoxes.Contains(dialogBoxObject))
        {
            openedDialogBoxes.Add(dialogBoxObject);
        }
        else
        {
            openedDialogBoxes.Remove(dialogBoxObject);
        }
    }

    public void RemoveDialogBox(string dialogBoxName)
	{
		GameObject goToRemove = GameObject.Find(dialogBoxName);
		if(openedDialogBoxes.Contains(goToRemove))
		{
			openedDialogBoxes.Remove(goToRemove);
		}
	}

    public void RemoveDialogBox(GameObject dialogBoxObject)
    {
        if (openedDialogBoxes.Contains(dialogBoxObject))
        {
            openedDialogBoxes.Remove(dialogBoxObject);
        }
    }
}

/*
 * Flips the profile panel open or closed, plays the matching animation state and records which one
 * in open.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfilePanel : MonoBehaviour
{
	bool open = false;
	public Animator anim;

	void ToggleProfilePanel ()
	{
		if (open == true)
		{
			open = false;
			anim.Play("CloseProfilePanel");
		}
		else
		{
			open = true;
			anim.Play("OpenProfilePanel");
		}
	}
}

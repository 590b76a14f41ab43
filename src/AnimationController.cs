/*
 * Wraps an Animator so a named state can be restarted from its first frame, resumed, switched or
 * toggled. StopAnimation disables the Animator, marks it stopped and raises onAnimationComplete;
 * after that, PlayAnimation replays stateName from time zero instead of just re-enabling.
 */
using UnityEngine;
using System;

public class AnimationController : MonoBehaviour {
	public string stateName;
	public bool IsAnimtionStoped {
		get {
			return isStoped;
		}
	}
	/// <summary>
	/// Starts as an empty delegate, so invoking it with no subscribers does nothing.
	/// </summary>
	public Action onAnimationComplete = delegate () {
	};

	Animator animator;
	bool isStoped;
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		isStoped = false;
	}

	void StopAnimation ()
	{
		animator.enabled = false;
		isStoped = true;
		if (onAnimationComplete != null) onAnimationComplete();
	}

	public void PlayAnimation ()
	{
		animator.speed = 1f;
		// A disabled Animator that was not stopped resumes where it paused. Otherwise stateName
		// restarts at normalized time 0 on any layer (-1).
		if (!animator.enabled && !isStoped)
		{
			animator.enabled = true;
		}
		else
		{
			animator.enabled = true;
			animator.Play(stateName, -1, 0f);
			isStoped = false;
		}
		
	}

	public void SwitchState (string stateName)
	{
		animator.Play(stateName);
	}

	public void ToggleAnimation (string firstAnimation, string secondAnimation)
	{
		if (animator.GetCurrentAnimatorStateInfo(0).IsName (firstAnimation))
		{
			animator.Play (secondAnimation);
		}
		else
		{
			animator.Play (firstAnimation);
		}
	}
}

using UnityEngine;

/// <summary>
/// A seat's turn timer: a sprite whose width shows the part of the turn that is left.
/// </summary>
public class SpriteTimer : MonoBehaviour
{
	public bool TimerStarted { get; private set; }

	public void StartTimer(float seconds)
	{
		TimerStarted = true;
		GetComponent<SpriteRenderer>().enabled = true;
		Counting(1f);
	}

	public void StopTimer()
	{
		TimerStarted = false;
		GetComponent<SpriteRenderer>().enabled = false;
	}

	public void Counting(float fraction)
	{
		transform.localScale = new Vector3(Mathf.Clamp01(fraction), 1f, 1f);
	}
}

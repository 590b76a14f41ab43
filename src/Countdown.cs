/*
 * Runs a turn countdown: Update lowers the timer each frame, shows the rounded seconds in this
 * object's Text and drives the active seat's sprite timer. The seat overload hides the text and
 * moves the sprite timer and dealer image to the given seat. StopCountdown clears everything and
 * sets the seat index back to -1, which means no seat.
 */
using UnityEngine;
using UnityEngine.UI;

public class Countdown : MonoBehaviour {

	int lastTick;
	float timer;
	Text text;
	int activeSeatIndex = -1;
	public SpriteRenderer dealerGirlRender;
	public Sprite [] dealerGirlSprites;

	public SpriteTimer [] spriteTimers;

	void Start () {
		text = GetComponent<Text> ();
		text.enabled = false;
	}

	public int ActiveSeatIndex {
		get {
			return activeSeatIndex;
		}
	}

	void Update () {
		if (timer > 0) {
			timer -= Time.deltaTime;
			if (activeSeatIndex != -1) {
				// Passes the fraction of 15 seconds that remains, e.g. 7.5 seconds left gives 0.5.
				spriteTimers[activeSeatIndex].Counting(timer / 15.0f);
			}
			int tick = Mathf.RoundToInt(timer);
			// The text is rewritten only when the rounded second changes.
			if(tick != lastTick) {
				lastTick = tick;
				text.text = lastTick.ToString ();
			}
			if(timer < 0) {
				text.enabled = false;
			}
		}
	}

	public void CountDownFrom (int time) {
		text.enabled = true;
		lastTick = time;
		timer = time;
		text.text = lastTick.ToString();
	}

	public void CountDownFrom (int time, int seat) {
		text.enabled = false;

		lastTick = time;
		timer = time;
		text.text = lastTick.ToString();

		if (activeSeatIndex != -1) {
			spriteTimers[activeSeatIndex].StopTimer();
		}

		activeSeatIndex = seat;
		spriteTimers[activeSeatIndex].StartTimer(time);
		dealerGirlRender.sprite = dealerGirlSprites[activeSeatIndex];
	}

	public void StopCountdown() {
		text.enabled = false;
		lastTick = 0;
		timer = 0;
		text.text = lastTick.ToString();
		HideAnyActiveTimer();
		activeSeatIndex = -1;
	}

	public void HideAnyActiveTimer() {
		for (int i = 0; i < spriteTimers.Length; i++) {
			if (spriteTimers[i].TimerStarted) {
				spriteTimers[i].StopTimer();
				// Stops only the first running timer it finds.
				break;
			}
		}
	}
}

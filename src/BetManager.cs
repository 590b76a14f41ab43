/*
 * Switches between the call and raise buttons and caps the displayed bet at the static maxStake,
 * which every instance shares.
 */
using UnityEngine;

public class BetManager : MonoBehaviour {

	public static int maxStake;
	public GameObject btnCall;
	public GameObject btnRaise;

	public SmoothText betAmount;

	void Raise() {
		btnRaise.SetActive(false);
		btnCall.SetActive(true);
	}

	void Call() {
		btnRaise.SetActive(true);
		btnCall.SetActive(false);
	}

	void IsMaxStakeReached() {
		if (betAmount.GetAmount() >= maxStake) {
			MaxStake();
		}
	}

	/// <summary>
	/// Clamps at the cap: with maxStake 500, an amount of 700 shows 500 and hides both buttons.
	/// </summary>
	void SetAmount(int amount) {
		if (amount >= maxStake) {
			amount = maxStake;
			MaxStake();
		}
		betAmount.SetAmount(amount);
	}

	void MaxStake() {
		btnRaise.SetActive(false);
		btnCall.SetActive(false);
	}
}

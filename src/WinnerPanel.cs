/*
 * Shows the won amount as currency in a popup and closes it after PANEL_SHOW_DURATION, five
 * seconds. Each Show starts its own timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinnerPanel : MonoBehaviour
{
	const float PANEL_SHOW_DURATION = 5f;
	public Text amountText;
	public PopUp popUp;

	public void Show (int amount)
	{
		amountText.text = Constants.CurrencyString(amount);
		popUp.OpenPanel();
		StartCoroutine(AutoClose());
	}

	IEnumerator AutoClose ()
	{
		yield return new WaitForSeconds(PANEL_SHOW_DURATION);
		popUp.ClosePanel();
	}
}

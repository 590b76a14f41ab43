using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an amount as currency on its Text, counting up or down to a new amount over time.
/// </summary>
public class SmoothText : MonoBehaviour
{
	int amount;
	float shown;

	public void TweenAmount(int newAmount, float seconds)
	{
		amount = newAmount;
		StopAllCoroutines();
		if (gameObject.activeInHierarchy)
			StartCoroutine(Count(shown, newAmount, seconds));
		else
			SetAmount(newAmount);
	}

	public void SetAmount(int newAmount)
	{
		StopAllCoroutines();
		amount = newAmount;
		Show(newAmount);
	}

	public int GetAmount()
	{
		return amount;
	}

	IEnumerator Count(float from, int to, float seconds)
	{
		float start = Time.time;
		while (Time.time - start < seconds)
		{
			Show(Mathf.Lerp(from, to, (Time.time - start) / seconds));
			yield return null;
		}
		Show(to);
	}

	void Show(float value)
	{
		shown = value;
		GetComponent<Text>().text = Constants.CurrencyString(Mathf.RoundToInt(value));
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws a chip token for each bet at the betting seat, keeps them on the table, moves the pile to
/// the winner and clears it.
/// </summary>
public class TokenManager : MonoBehaviour
{
	public static TokenManager _instance;
	public GameObject tokenPrefab;

	List<GameObject> tokens = new List<GameObject>();

	void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// The token starts at the seat and slides to the pot, this object's position.
	/// </summary>
	public void SetTokenForAmount(int amount, Vector3 position)
	{
		GameObject token = (GameObject)Instantiate(tokenPrefab, position, Quaternion.identity);
		token.name = "Token " + amount;
		token.transform.SetParent(transform);
		token.GetComponent<TweenPoisition>().StartTween(position, transform.position, 0.3f);
		tokens.Add(token);
	}

	public void MovePileOfToken(Vector3 position)
	{
		foreach (GameObject token in tokens)
		{
			token.GetComponent<TweenPoisition>().StartTween(token.transform.position, position, 0.5f);
		}
	}

	public void ClearTokenList()
	{
		foreach (GameObject token in tokens)
		{
			Destroy(token);
		}
		tokens.Clear();
	}
}

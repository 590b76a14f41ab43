using UnityEngine;

/// <summary>
/// Plays the card deal clip on its AudioSource.
/// </summary>
public class CardSound : MonoBehaviour
{
	public static CardSound _instance;
	public AudioClip cardDealClip;

	void Awake()
	{
		_instance = this;
	}

	public void PlayCardDealSound()
	{
		AudioSource source = GetComponent<AudioSource>();
		source.clip = cardDealClip;
		source.Play();
	}
}

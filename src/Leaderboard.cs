/*
 * Shows up to 100 leaderboard rows plus a separate row for the local player. Start fires two
 * requests, one for the local win amount and one for the top list. When the list arrives, the
 * local rank is taken from the player's position in it, or set to one past its end. FetchingRecord
 * then requests user details one entry at a time and adds a row per entry in rank order. Guest
 * entries, whose keys begin with "simple", get an avatar by index, while others get a picture
 * loaded by the key minus its first two characters.
 */
using PlayerIOClient;
using System.Collections;
using TeenPattiUI;
using UnityEngine;
using UnityEngine.UI;

public class Leaderboard : MonoBehaviour
{
	private const int MAX_NUMBER_OF_RECORD = 100;
	public Image loadingImage;
	public MessageBox msgBox;
	public RectTransform contentHeader;
	public GameObject localPlayerObj;
	public GameObject scorePrefab;

	public FadeEffect fadeEffect;

	private long localPlayerWinAmount = -1;
	/// <summary>
	/// Kept as display text so the win-amount callback can redraw the row with whatever rank is
	/// already known.
	/// </summary>
	private string localPlayerRank = MAX_NUMBER_OF_RECORD + string.Empty;

	private void Awake()
	{
		fadeEffect.FadeOut(null, 1);
	}

	private void Start()
	{
		DatabaseManager.RetrieveLocalPlayerWinAmount(Constants.client, winAmount =>
		{
			// check if object has not been destroyed
			if (this == null) return;
			localPlayerWinAmount = winAmount;
			SetLocalPlayerData(
				localPlayerRank,
				WebImageManager.GetImageSprite(PlayerProfile.profileTexture2D, 100f),
				PlayerProfile.Nickname,
				winAmount);
		});
		// Both requests run in parallel. If the list returns first, localPlayerWinAmount is still
		// -1 when the rank row is drawn, and the win amount redraws it with that rank.
		DatabaseManager.RetrieveLeaderboard(Constants.client, MAX_NUMBER_OF_RECORD, OnLeaderboardRetrive);
	}

	public void BtnBack()
	{
		StopAllCoroutines();
		fadeEffect.FadeIn(() =>
		{
			LevelManager.LoadLevel("MainMenu");
		}, null, 0.8f);
	}

	private void OnLeaderboardRetrive(DatabaseObject[] scoreList)
	{
		bool isLocalPlayerInList = false;
		loadingImage.gameObject.SetActive(false);
		if (scoreList == null)
		{
			msgBox.Show("Please check your internet connection.");
			return;
		}
		string key;
		for (int i = 0; i < scoreList.Length; i++)
		{
			// A local id containing "guest" is matched under a "simple" prefix, e.g. "guest12" is
			// looked up as "simpleguest12".
			if (PlayerProfile.UniqueId.Contains("guest"))
				key = PlayerProfile.UniqueId.Insert(0, "simple");
			else
				key = PlayerProfile.UniqueId;

			if (scoreList[i].Key == key)
			{
				isLocalPlayerInList = true;
				SetLocalPlayerData(
					(i + 1) + string.Empty,
					WebImageManager.GetImageSprite(PlayerProfile.profileTexture2D, 100f),
					PlayerProfile.Nickname,
					localPlayerWinAmount);
				break;
			}
		}
		if (!isLocalPlayerInList)
		{
			// If the player is absent, the shown rank is the list length plus one, e.g. 100
			// entries gives "101".
			SetLocalPlayerData(
				(scoreList.Length + 1) + string.Empty,
				WebImageManager.GetImageSprite(PlayerProfile.profileTexture2D, 100f),
				PlayerProfile.Nickname,
				localPlayerWinAmount);
		}
		StartCoroutine(FetchingRecord(scoreList));
	}

	private IEnumerator FetchingRecord(DatabaseObject[] scoreList)
	{
		// The flag keeps one request in flight while the loop polls each frame. Rank only advances
		// inside the callback, so rows are added in list order and the callback's rank still
		// points at the entry it asked for.
		bool fetching = false;
		int rank = 0;
		while (rank < scoreList.Length)
		{
			if (!fetching)
			{
				fetching = true;
				DatabaseManager.GetUserDetails(Constants.client, scoreList[rank].Key, (result) =>
				{
					// check if object has not been destroyed
					if (this == null) return;
					if (scoreList[rank].Key.StartsWith("simple"))
						SetGuestPlayerDetails(rank + 1, result.GetInt("avatar"), result.GetString("nickname"), scoreList[rank].GetLong("winamount"));
					else
						SetFbPlayerDetails(rank + 1, result.GetString("nickname"), scoreList[rank].GetLong("winamount"), scoreList[rank].Key);

					rank++;
					fetching = false;
				});
			}
			yield return null;
		}
	}

	private void SetGuestPlayerDetails(int rank, int avatarIndex, string name, long amount)
	{
		GameObject tScorePrefab = (GameObject)Instantiate(scorePrefab, Vector3.zero, Quaternion.identity);

		tScorePrefab.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = (rank) + string.Empty;
		tScorePrefab.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = AvatarManager.GetMaskedSprite(avatarIndex);
		tScorePrefab.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = name;
		tScorePrefab.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = Constants.CurrencyString(amount);

		tScorePrefab.GetComponent<RectTransform>().SetParent(contentHeader);
		tScorePrefab.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
	}

	private void SetFbPlayerDetails(int rank, string name, long amount, string id)
	{
		GameObject tScorePrefab = (GameObject)Instantiate(scorePrefab, Vector3.zero, Quaternion.identity);
		tScorePrefab.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = (rank) + string.Empty;
		tScorePrefab.transform.GetChild(2).GetChild(0).GetComponent<Text>().text = name;
		tScorePrefab.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = Constants.CurrencyString(amount);

		tScorePrefab.GetComponent<RectTransform>().SetParent(contentHeader);
		tScorePrefab.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

		// These keys carry a two-character prefix ahead of the id used for the picture lookup.
		Debug.Log(id.Substring(2));
		WebImageManager.LoadPicture(id.Substring(2), null, this, img =>
		{
			tScorePrefab.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = AvatarManager.GetMaskedSprite(img);
		}, 128, 128);
	}

	private void SetLocalPlayerData(string rank, Sprite playerSprite, string name, long amount)
	{
		// Stored so a later call from the win-amount callback reuses this rank instead of the
		// initial value.
		localPlayerRank = rank;
		localPlayerObj.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = rank;
		localPlayerObj.transform.GetChild(1).GetComponent<Image>().sprite = playerSprite;
		localPlayerObj.transform.GetChild(2).GetComponent<Text>().text = name;
		localPlayerObj.transform.GetChild(3).GetComponent<Text>().text = Constants.CurrencyString(amount);
	}
}

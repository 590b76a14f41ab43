/*
 * Builds a tournament leaderboard from a server message. String field 3 holds ';'-separated
 * entries; the first ':' part of each is a player id and the third is money. Each entry that
 * matches a player in the given dictionary becomes a record. Records are sorted by money, highest
 * first, written into the row objects by position, and the popup opens one second later unless it
 * is already open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayerIOClient;

public class TournamentLeaderboard : MonoBehaviour {
    public static TournamentLeaderboard _instance;
    public PopUp popUp;
    public Transform[] playerRecordsObject;

    List<Details> record = new List<Details>();
    bool isOpen;

    struct Details
    {
        public Sprite profilePic;
        public string name;
        public int money;
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Swaps whenever record[i] has more money than record[j], across all pairs, which leaves money
    /// in descending order. For example, [1,2,3] becomes [2,1,3], then [3,1,2], then [3,2,1].
    /// </summary>
    void SortRecord ()
    {
        Details t;
        for (int i = 0; i < record.Count; i++)
        {
            for (int j = 0; j < record.Count; j++)
            {
                if (record[i].money > record[j].money)
                {
                    t = record[i];
                    record[i] = record[j];
                    record[j] = t;
                }
            }
        }

        AddRecordToLeaderboardUI();
    }

    void AddRecordToLeaderboardUI()
    {
        for (int i = 0; i < record.Count; i++)
        {
            SetRecordToLeaderoard(i, record[i].name, record[i].money, record[i].profilePic);
        }

        StartCoroutine(Show());
    }

    /// <summary>
    /// Each row is expected to hold the picture Image under its first child's first child, the name
    /// Text as its second child and the money Text as its third. index must be within
    /// playerRecordsObject.
    /// </summary>
    void SetRecordToLeaderoard (int index, string name , int money, Sprite image)
    {
        playerRecordsObject[index].GetChild(0).GetChild(0).GetComponent<Image>().sprite = image;
        playerRecordsObject[index].GetChild(1).GetComponent<Text>().text = name;
        playerRecordsObject[index].GetChild(2).GetComponent<Text>().text = money + "";
    }

    void ShowFreshLeaderboard ()
    {
        if (isOpen)
            return;

        isOpen = true;
        popUp.OpenPanel();
    }

    void RemovePreviousRecord ()
    {
        record.Clear();
    }

    IEnumerator Show ()
    {
        yield return new WaitForSeconds(1);
        ShowFreshLeaderboard();
    }

    public void ExtractRecordFromMsg(Message msg, Dictionary<int, Player> players)
    {
        RemovePreviousRecord();

        // For example, "7:x:300;" gives key 7 and money 300. The middle part is ignored, and empty
        // pieces such as the trailing one are skipped.
        var array = msg.GetString(3).Split(';');

        for (int i = 0; i < array.Length; i++)
        {
            if (!string.IsNullOrEmpty(array[i]))
            {
                int key = int.Parse(array[i].Split(':')[0]);
                int money = int.Parse(array[i].Split(':')[2]);

                foreach (KeyValuePair<int, Player> player in players)
                {
                    var currentPlayer = player.Value;

                    if (currentPlayer != null)
                    {
                        // A key that matches no player adds nothing, and null player entries are
                        // skipped.
                        if (currentPlayer.Id == key)
                        {
                            Details details;
                            details.name = currentPlayer.Nickname;
                            details.money = money;
                            details.profilePic = currentPlayer.profileImg;
                            record.Add(details);
                        }
                    }
                }
            }
            SortRecord();
        }
    }

    public void ShowLeaderboard ()
    {
        ShowFreshLeaderboard();
    }

    public void HideLeaderboard ()
    {
        if (!isOpen)
            return;
        
        isOpen = false;
        popUp.ClosePanel();
    }

}

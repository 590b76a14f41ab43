using UnityEngine;

public class ChatManager : MonoBehaviour
{
	public static ChatManager instance;
    public GameObject[] chatBubblePrefabs;
    public RectTransform contentHeader;
    public PopUp popUp;

	void Awake ()
	{
		if(instance == null)
			instance = this;
	}

    /// <summary>
    /// Expects "a:b:c" text. When the first two fields match, prefab 0 is used, otherwise prefab 1.
    /// Fields 1 and 2 fill the bubble, and a message with fewer than three fields throws. The third
    /// field keeps any colons of its own.
    /// </summary>
    public void FeedTextToChatHistory(string chatText)
    {
        string[] chatData = chatText.Split(new char[] { ':' }, 3);
        GameObject chatObj = chatData[0] == chatData[1] ? chatBubblePrefabs[0] : chatBubblePrefabs[1];
        GameObject go = GameObject.Instantiate(chatObj) as GameObject;
        go.GetComponent<ChatBubble>().SetChatBubble(chatData[1], chatData[2]);
        go.GetComponent<RectTransform>().SetParent(contentHeader);
        // Scale is reset to 1 after parenting, because reparenting into the UI can change it.
        go.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
    }
}

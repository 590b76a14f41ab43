/*
 * Fills a chat bubble's sender label and message text from two strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatBubble : MonoBehaviour {

	[SerializeField] 
	Text senderName;
	[SerializeField] 
	Text chatText;

	public void SetChatBubble(string sName, string sChatText) {
		senderName.text = sName;
		chatText.text = sChatText;
	}
}

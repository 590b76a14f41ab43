/*
 * Shows a message in a popup in one of three layouts: text only, yes/no buttons, or a loading
 * circle. The left button reports YES and the right reports NO to the callback from the latest
 * Show, which replaces any earlier one. The close button is shown again on each Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TeenPattiUI
{
	public class MessageBox : MonoBehaviour
	{
		public Text msgText;
		public UnityEngine.UI.Button btnLeft;
		public UnityEngine.UI.Button btnRight;
		public UnityEngine.UI.Button btnClose;
		public GameObject buttonPanel;
		public GameObject loadingCircle;
		public PopUp popUp;

		Action<MessageBoxResult> onClick;

		void Awake ()
		{
			btnLeft.onClick.AddListener(() => LeftButtonPressed());
			btnRight.onClick.AddListener(() => RightButtonPressed());
		}

		/// <summary>
		/// addToQueue defaults to false, so the box is registered with BackButtonManager only when
		/// asked.
		/// </summary>
		public void Show(string msg = "", Action<MessageBoxResult> callback = null, MessageBoxType msgBoxtype = MessageBoxType.NONE, bool addToQueue = false)
		{
			msgText.text = msg;
			onClick = callback;

			switch (msgBoxtype)
			{
				case MessageBoxType.NONE:
					buttonPanel.SetActive(false);
					loadingCircle.SetActive(false);
					break;
				case MessageBoxType.YESNO:
					buttonPanel.SetActive(true);
					loadingCircle.SetActive(false);
					break;
				case MessageBoxType.WAIT:
					buttonPanel.SetActive(false);
					loadingCircle.SetActive(true);
					break;
			}

			ShowCloseButton();
			popUp.OpenPanel(addToQueue);
		}

		public void HideCloseButton ()
		{
			btnClose.gameObject.SetActive(false);
		}

		public void Hide ()
		{
			popUp.ClosePanel();
		}

		void ShowCloseButton ()
		{
			btnClose.gameObject.SetActive(true);
		}

		void LeftButtonPressed ()
		{
			// When no callback was given, the buttons do nothing.
			if (onClick != null) {
				onClick(MessageBoxResult.YES);
			}
		}

		void RightButtonPressed ()
		{
			if (onClick != null) {
				onClick(MessageBoxResult.NO);
			}
		}

	}
}

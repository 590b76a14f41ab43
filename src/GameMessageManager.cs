/*
 * Shows a text notice on one panel. It can hide the notice after a delay, or show two messages in
 * turn with a two-second gap. _instance is set by the first instance to wake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GameMessageManager : MonoBehaviour
{
    public static GameMessageManager _instance;

    public Image noticePanel;
    public Text msgText;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    public void DisplayMessage (string msg, bool autoHide = false , float seconds = 2f)
    {
        // Stops any pending hide or message change, so an old timer cannot clear or replace this
        // message.
        StopAllCoroutines();
        msgText.text = msg;
        noticePanel.enabled = true;
        if (autoHide)
            StartCoroutine(AutoHide(seconds));
    }

    public void ShowDualMessage(string msg, string msg2, bool autoHide = false)
    {
        // DisplayMessage runs StopAllCoroutines before the change coroutine starts, so that
        // coroutine survives.
        DisplayMessage(msg);
        StartCoroutine(ChangeMessage(msg2, autoHide));
    }

    public void HideMessage ()
    {
        msgText.text = string.Empty;
        noticePanel.enabled = false;
    }
    
    IEnumerator ChangeMessage(string msg, bool autoHide)
    {
        yield return new WaitForSeconds(2);
        DisplayMessage(msg, autoHide);
    }

    IEnumerator AutoHide (float seconds)
    {
        yield return new WaitForSeconds(seconds);
        HideMessage();
    }
}

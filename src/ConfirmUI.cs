/*
 * A question box: Show fills the title and message, keeps the callback and hides No for OK-only
 * use; either button plays a click, hides the box and passes true or false to that callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// A yes/no question box (its prefab starts inactive); the answer goes to the callback.
public class ConfirmUI : MonoBehaviour {
    public Text titleText;
    public Text messageText;
    public Button noButton;

    Action<bool> _callback;

    public void Show(string title, string message, Action<bool> callback, bool okOnly) {
        titleText.text = title;
        messageText.text = message;
        _callback = callback;
        noButton.gameObject.SetActive(!okOnly);
        gameObject.SetActive(true);
    }

    public void ClickYes() {
        Answer(true);
    }

    public void ClickNo() {
        Answer(false);
    }

    /// <summary>
    /// Hides before calling back, so the callback may call Show again at once.
    /// </summary>
    void Answer(bool yes) {
        GM.S.PlayClick();
        gameObject.SetActive(false);
        _callback(yes);
    }
}

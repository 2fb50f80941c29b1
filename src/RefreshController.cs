using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirm dialog: OK hides it and runs refreshEvent, Cancel only hides it.
/// </summary>
public class RefreshController : MonoBehaviour
{
    public Action refreshEvent;
    public Text messageText;

    private string ownMessage;

    /// <summary>
    /// Shows s for this opening only; the dialog's own message comes back on close.
    /// </summary>
    public void SetTempMessage(string s)
    {
        if (ownMessage == null)
        {
            ownMessage = messageText.text;
        }
        messageText.text = s;
    }

    public void Refresh()
    {
        Close();
        if (refreshEvent != null)
        {
            refreshEvent();
        }
    }

    public void Close()
    {
        if (ownMessage != null)
        {
            messageText.text = ownMessage;
            ownMessage = null;
        }
        gameObject.SetActive(false);
    }
}

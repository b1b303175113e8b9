using System;
using UnityEngine;

/// <summary>
/// The message box: a title, a text and a yes button, with a no button when asked for. Each
/// button closes the box, then calls its callback if there is one.
/// </summary>
public class MessagePopupManager : MonoBehaviour
{
    public static MessagePopupManager Instance;

    /// The message box's root object, shown while a message is open.
    public GameObject Container;
    /// The title.
    public UILabel TitleLabel;
    /// The message text.
    public UILabel MessageLabel;
    /// The no button (a MessagePopupNoButton ButtonHandler), hidden for a one-button message.
    public GameObject NoButton;
    /// The yes button's text.
    public UILabel YesLabel;
    /// The no button's text.
    public UILabel NoLabel;

    private Action YesAction;
    private Action NoAction;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// One button unless a NoText is given; the no button then only closes the box.
    /// </summary>
    public void ShowMessage(string Title, string Message, Action OnYes = null, string YesText = "OK", string NoText = null)
    {
        ShowMessage(Title, Message, OnYes, null, YesText, NoText);
    }

    public void ShowMessage(string Title, string Message, Action OnYes, Action OnNo, string YesText, string NoText)
    {
        YesAction = OnYes;
        NoAction = OnNo;

        TitleLabel.text = Title;
        MessageLabel.text = Message;
        YesLabel.text = YesText;
        NoLabel.text = NoText;

        NoButton.SetActive(NoText != null);
        Container.SetActive(true);
    }

    public void OnYesClick()
    {
        Action Callback = YesAction;
        CloseMessageBox();
        if(Callback != null)
        {
            Callback();
        }
    }

    public void OnNoClick()
    {
        Action Callback = NoAction;
        CloseMessageBox();
        if(Callback != null)
        {
            Callback();
        }
    }

    public void CloseMessageBox()
    {
        Container.SetActive(false);
    }
}

/*
 * A popup with one button whose label and click action are picked from a MessageWindowCallback
 * value: disconnect, go back to the main menu, or, by default, just close. Initialize sets the
 * text and the button. A click runs the optional user callback and then the chosen action, and
 * each action ends by destroying the window. ChangeMessage rewrites the text while the window
 * stays open.
 */
using System;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

public class MessageWindow : MonoBehaviour
{
    [SerializeField] private ShadowTextController _buttonName;
    [SerializeField] private tk2dTextMesh _message;

    private Action _nativeCallback;
    private Action _userCallback;

    /// <summary>
    /// Must be called before the button can be clicked, because OnClickButton calls _nativeCallback
    /// without checking it for null.
    /// </summary>
    public void Initialize(string message, MessageWindowCallback nativeCallback, Action userCallback = null)
    {
        SetNativeCallback(nativeCallback);
        _userCallback = userCallback;

        _message.text = message;
    }

    /// <summary>
    /// The user callback runs first, because every native action destroys this window.
    /// </summary>
    private void OnClickButton()
    {
        if (_userCallback != null)
            _userCallback();

        _nativeCallback();
    }

    /// <summary>
    /// Any value other than Disconnect or BackToMainMenu falls to the default, which gives an "Ok"
    /// button that only closes the window.
    /// </summary>
    private void SetNativeCallback(MessageWindowCallback nativeCallback)
    {
        switch (nativeCallback)
        {
            case MessageWindowCallback.Disconnect:
                _buttonName.SetText("Disconnect");
                _nativeCallback = Disconnect;
                break;

            case MessageWindowCallback.BackToMainMenu:
                _buttonName.SetText("Back to menu");
                _nativeCallback = BackToMainMenu;
                break;

            default:
                _buttonName.SetText("Ok");
                _nativeCallback = Close;
                break;
        }
    }

    public void ChangeMessage(string text)
    {
        _message.text = text;
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Tells the current connection controller, if there is one, that the opponent is gone, then
    /// closes the window whether or not a controller existed.
    /// </summary>
    private void Disconnect()
    {
        var currentConnectionController = AppModel.Instance.ConnectionController;

        if (currentConnectionController != null)
            AppModel.Instance.ConnectionController.OpponetDisconneted();

        Close();
    }

    private void BackToMainMenu()
    {
        AppModel.Instance.GameController.OnClickBackToMenu();
        Close();
    }
}

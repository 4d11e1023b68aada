/*
 * Controls a chat button and a phrase panel. A picked phrase goes to the multiplayer controller in
 * multiplayer games and to the sound controller in other game types, and then the chat UI closes.
 */
using UnityEngine;
using System;

public class ChatController : MonoBehaviour
{
    [SerializeField] private GameObject _chatButton;
    [SerializeField] private GameObject _chatPhrase;

    public void Enable(bool enable)
    {
        _chatButton.SetActive(enable);
        // The phrase panel always starts hidden, whether chat is being enabled or disabled.
        _chatPhrase.SetActive( false );
    }

    private void OnClickChatButton()
    {
        _chatPhrase.SetActive(!_chatPhrase.activeSelf);
    }

    private void OnClickPhrase(tk2dUIItem item)
    {
        // The clicked item's GameObject name must exactly match a ChatPhrase member, or Enum.Parse
        // throws.
        ChatPhrase chatPhrase = (ChatPhrase)Enum.Parse(typeof(ChatPhrase), item.name);

        if (AppModel.Instance.GameController.GameType == LevelType.Multiplayer)
        {
            AppModel.Instance.MultiplayerController.SayPhrase(chatPhrase);
        }
        else
        {
            AppModel.Instance.ControllersManager.SoundController.SayPhrase(chatPhrase);
        }
        Enable(false);
    }
}

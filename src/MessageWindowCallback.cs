/// <summary>
/// Choices a message window reports back; Disconnect stops waiting for an opponent who lost
/// connection.
/// </summary>
public enum MessageWindowCallback
{
    Ok,
    Disconnect,
    BackToMainMenu
}

/// <summary>
/// Chat phrases; the names are the chat buttons' object names and travel as text over the network.
/// </summary>
public enum ChatPhrase
{
    Hello,
    GoodLuck,
    NiceShot,
    Oops,
    ThankYou,
    WellPlayed
}

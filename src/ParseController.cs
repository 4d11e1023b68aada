using UnityEngine;

public class ParseController
{
    private static ParseController _instance;

    public static ParseController Instance
    {
        get { return _instance ?? (_instance = new ParseController()); }
    }

    /// <summary>
    /// Parse objectId of the player's saved PlayerInfo, kept in PlayerPrefs under "objectId".
    /// </summary>
    public string ID
    {
        get { return PlayerPrefs.GetString("objectId"); }
        set
        {
            PlayerPrefs.SetString("objectId", value);
            PlayerPrefs.Save();
        }
    }
}

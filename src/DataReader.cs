using System;
using Newtonsoft.Json;

/// <summary>
/// Keeps the player's profile on the PlayFab server: uploads it as JSON after each change and
/// reads the stored copy back after a login.
/// </summary>
public class DataReader
{
    private static DataReader _instance;

    public static DataReader Instance
    {
        get { return _instance ?? (_instance = new DataReader()); }
    }

    /// <summary>
    /// Raised when ReadPlayerData has parsed the server copy.
    /// </summary>
    public event Action ReadComplete;

    /// <summary>
    /// The last profile read from the server, as stored and as a CharacterInfo.
    /// </summary>
    public PlayerInfoAdapter PlayerData { get; private set; }
    public CharacterInfo PlayerInfo { get; private set; }

    /// <summary>
    /// Uploads the profile and the public name, level and icon that leaderboard rows show. Before a
    /// login both requests fail through PlayfabManager's error callbacks.
    /// </summary>
    public void SavePlayerInfo(CharacterInfo playerInfo)
    {
        var json = JsonConvert.SerializeObject(new PlayerInfoAdapter(playerInfo));
        PlayfabManager.I.SetUserData(json);
        PlayfabManager.I.SetPublicData(playerInfo.Name, playerInfo.Lvl.ToString(), playerInfo.IconUrl);
    }

    /// <summary>
    /// Parses PlayfabManager.UserData, which PlayfabManager.GetUserData sets before calling this.
    /// </summary>
    public void ReadPlayerData()
    {
        PlayerData = JsonConvert.DeserializeObject<PlayerInfoAdapter>(PlayfabManager.I.UserData);
        PlayerInfo = PlayerData.ToCharacterInfo();

        if (ReadComplete != null)
        {
            ReadComplete();
        }
    }
}

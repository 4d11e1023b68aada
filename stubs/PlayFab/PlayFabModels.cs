// Stand-in for the PlayFab client SDK (a game server with sign-in, saved data, statistics and a
// leaderboard): the request and result models, the error type and the settings the game uses.
using System.Collections.Generic;
using System.Linq;

namespace PlayFab.PlayStreamModels
{
    /// <summary>
    /// Empty in this stub, while the PlayFab SDK's enum lists the identity providers.
    /// </summary>
    public enum LoginIdentityProvider { }
    /// <summary>
    /// Empty here too, while in the SDK this enum names the push platforms.
    /// </summary>
    public enum PushNotificationPlatform { }
}

namespace PlayFab
{
    public enum PlayFabErrorCode { NotAuthenticated = 2, AccountNotFound, InvalidParams }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails = new Dictionary<string, List<string>>();
    }

    public static class PlayFabSettings
    {
        public static string TitleId;
        public static string DeveloperSecretKey;
    }
}

namespace PlayFab.ClientModels
{
    public enum UserDataPermission { Private, Public }

    public class UserDataRecord { public string Value; }
    public class LoginWithCustomIDRequest { public string TitleId; public string CustomId; public bool? CreateAccount; }
    public class LoginWithFacebookRequest { public string TitleId; public string AccessToken; public bool? CreateAccount; }
    /// <summary>
    /// The SDK's LoginResult also carries a session ticket and more, and this stub keeps only two
    /// fields.
    /// </summary>
    public class LoginResult { public string PlayFabId; public bool NewlyCreated; }

    /// <summary>PlayFabId: whose data (empty: the signed-in player). Keys: only these (null: all).</summary>
    public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; public UserDataPermission? Permission; }
    public class UpdateUserDataResult { }
    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }

    public class StatisticUpdate { public string StatisticName; public int Value; public uint? Version; }
    public class StatisticValue { public string StatisticName; public int Value; public uint Version; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }
    public class GetPlayerStatisticsRequest { }
    public class GetPlayerStatisticsResult { public List<StatisticValue> Statistics; }

    public class GetLeaderboardRequest { public string StatisticName; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class PlayerLeaderboardEntry { public string PlayFabId; public string DisplayName; public int StatValue; public int Position; }
}

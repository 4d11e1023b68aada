// Stand-in for the PlayFab client SDK (a game server with sign-in, saved data, statistics and a
// leaderboard). The "server" is a JSON file, playfab.json, under Application.persistentDataPath (written
// after every change), so accounts and their data outlive a restart. Results reach the callbacks at
// once, computed from it; calls before a login fail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        internal class DataEntry { public string Value; public UserDataPermission Permission; }
        internal class StatEntry { public int Value; public uint Version; }

        internal class Account
        {
            public string PlayFabId, DisplayName;
            public Dictionary<string, DataEntry> UserData = new Dictionary<string, DataEntry>();
            public Dictionary<string, string> PublisherData = new Dictionary<string, string>();
            public Dictionary<string, StatEntry> Statistics = new Dictionary<string, StatEntry>();
        }

        internal class Storage
        {
            /// <summary>Accounts by PlayFabId.</summary>
            public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
            /// <summary>Sign-in key (a custom id, or "fb:" + a Facebook access token) to PlayFabId.</summary>
            public Dictionary<string, string> Logins = new Dictionary<string, string>();
        }

        private class Failure : Exception
        {
            public readonly PlayFabErrorCode Code;
            public Failure(PlayFabErrorCode code, string message) : base(message) { Code = code; }
        }

        private static readonly Random Rng = new Random();
        private static Storage _store;
        private static string _storePath;
        private static string _signedInId;

        /// <summary>CreateAccount true makes a missing account (NewlyCreated); otherwise a missing one is an error.</summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null) =>
            Login(request?.CustomId, request?.CreateAccount == true, resultCallback, errorCallback);

        /// <summary>
        /// The access token itself is the sign-in key, so only the same token finds the account
        /// again, while PlayFab links the Facebook user behind the token and reaches that account
        /// with any fresh token; customData is ignored here and in every other call, while the SDK
        /// hands it back on the result.
        /// </summary>
        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null) =>
            Login(string.IsNullOrEmpty(request?.AccessToken) ? null : "fb:" + request.AccessToken,
                request?.CreateAccount == true, resultCallback, errorCallback);

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request,
            Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null) =>
            Call(resultCallback, errorCallback, me =>
            {
                // Any non-empty name is taken, even one another account already holds, while
                // PlayFab requires 3 to 25 characters and a name no other player of the title
                // uses.
                if (string.IsNullOrEmpty(request?.DisplayName))
                    throw new Failure(PlayFabErrorCode.InvalidParams, "DisplayName is required");
                me.DisplayName = request.DisplayName;
                Save();
                return new UpdateUserTitleDisplayNameResult { DisplayName = me.DisplayName };
            });

        /// <summary>Another player's user data shows only its public entries.</summary>
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null) =>
            Call(resultCallback, errorCallback, me =>
            {
                var owner = Owner(request, me);
                return new GetUserDataResult
                {
                    Data = owner.UserData
                        .Where(p => (owner == me || p.Value.Permission == UserDataPermission.Public) && Wanted(request.Keys, p.Key))
                        .ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value.Value })
                };
            });

        /// <summary>Publisher data can be read for any player.</summary>
        public static void GetUserPublisherData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null) =>
            Call(resultCallback, errorCallback, me => new GetUserDataResult
            {
                Data = Owner(request, me).PublisherData.Where(p => Wanted(request.Keys, p.Key))
                    .ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value })
            });

        /// <summary>Stores each key with the given permission (Private when none); a null value removes the key.</summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null) =>
            Call(resultCallback, errorCallback, me => Store(request, me.UserData,
                value => new DataEntry { Value = value, Permission = request.Permission ?? UserDataPermission.Private }));

        public static void UpdateUserPublisherData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null) =>
            Call(resultCallback, errorCallback, me => Store(request, me.PublisherData, value => value));

        /// <summary>Stores each value; the version changes only when the update gives one (a new statistic starts at 0).</summary>
        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request,
            Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null) =>
            Call(resultCallback, errorCallback, me =>
            {
                if (request?.Statistics == null || request.Statistics.Any(s => string.IsNullOrEmpty(s?.StatisticName)))
                    throw new Failure(PlayFabErrorCode.InvalidParams, "Statistics with names are required");
                foreach (var update in request.Statistics)
                {
                    if (!me.Statistics.TryGetValue(update.StatisticName, out var entry))
                        me.Statistics[update.StatisticName] = entry = new StatEntry();
                    // The new value always replaces the old one, while PlayFab combines the two by
                    // the statistic's aggregation method, which can keep the highest, the lowest
                    // or the sum.
                    entry.Value = update.Value;
                    entry.Version = update.Version ?? entry.Version;
                }
                Save();
                return new UpdatePlayerStatisticsResult();
            });

        /// <summary>
        /// The request is not read, so every statistic of the signed-in player comes back, while
        /// PlayFab limits the result to the names the request lists.
        /// </summary>
        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null) =>
            Call(resultCallback, errorCallback, me => new GetPlayerStatisticsResult
            {
                Statistics = me.Statistics
                    .Select(p => new StatisticValue { StatisticName = p.Key, Value = p.Value.Value, Version = p.Value.Version }).ToList()
            });

        /// <summary>Every account with the statistic, highest value first, positions from 0 (the first 100 entries).</summary>
        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null) =>
            Call(resultCallback, errorCallback, me =>
            {
                // Only StatisticName is read from the request, so the list always starts at
                // position 0 with up to 100 entries, while PlayFab starts at the request's
                // StartPosition and returns at most MaxResultsCount entries.
                string name = request?.StatisticName;
                if (string.IsNullOrEmpty(name))
                    throw new Failure(PlayFabErrorCode.InvalidParams, "StatisticName is required");
                return new GetLeaderboardResult
                {
                    Leaderboard = _store.Accounts.Values.Where(a => a.Statistics.ContainsKey(name))
                        .OrderByDescending(a => a.Statistics[name].Value)
                        .Select((a, i) => new PlayerLeaderboardEntry
                            { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, StatValue = a.Statistics[name].Value, Position = i })
                        .Take(100).ToList()
                };
            });

        private static void Login(string key, bool createAccount, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            var store = Load();
            bool created = false;
            if (string.IsNullOrEmpty(key))
            {
                Fail(errorCallback, new Failure(PlayFabErrorCode.InvalidParams, "A custom id or an access token is required"));
                return;
            }
            if (!store.Logins.TryGetValue(key, out var id) || !store.Accounts.ContainsKey(id))
            {
                if (!createAccount)
                {
                    Fail(errorCallback, new Failure(PlayFabErrorCode.AccountNotFound, "User not found"));
                    return;
                }
                do id = Rng.Next().ToString("X8") + Rng.Next().ToString("X8");
                while (store.Accounts.ContainsKey(id));
                store.Accounts[id] = new Account { PlayFabId = id };
                store.Logins[key] = id;
                created = true;
                Save();
            }
            _signedInId = id;
            resultCallback?.Invoke(new LoginResult { PlayFabId = id, NewlyCreated = created });
        }

        /// <summary>Runs work for the signed-in account; a Failure (or no login) goes to the error callback.</summary>
        private static void Call<T>(Action<T> resultCallback, Action<PlayFabError> errorCallback, Func<Account, T> work)
        {
            T result;
            try
            {
                if (_signedInId == null || !Load().Accounts.TryGetValue(_signedInId, out var me))
                    throw new Failure(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                result = work(me);
            }
            catch (Failure failure)
            {
                Fail(errorCallback, failure);
                return;
            }
            resultCallback?.Invoke(result);
        }

        private static void Fail(Action<PlayFabError> errorCallback, Failure failure) =>
            errorCallback?.Invoke(new PlayFabError { Error = failure.Code, ErrorMessage = failure.Message });

        private static Account Owner(GetUserDataRequest request, Account me)
        {
            if (request == null)
                throw new Failure(PlayFabErrorCode.InvalidParams, "A request is required");
            if (string.IsNullOrEmpty(request.PlayFabId) || request.PlayFabId == me.PlayFabId)
                return me;
            if (_store.Accounts.TryGetValue(request.PlayFabId, out var other))
                return other;
            throw new Failure(PlayFabErrorCode.AccountNotFound, "No account with PlayFabId " + request.PlayFabId);
        }

        /// <summary>Puts each key of the request's Data into the target; a null value removes the key.</summary>
        private static UpdateUserDataResult Store<T>(UpdateUserDataRequest request, Dictionary<string, T> target, Func<string, T> make)
        {
            foreach (var pair in request?.Data ?? throw new Failure(PlayFabErrorCode.InvalidParams, "Data is required"))
            {
                if (pair.Value == null) target.Remove(pair.Key);
                else target[pair.Key] = make(pair.Value);
            }
            Save();
            return new UpdateUserDataResult();
        }

        private static bool Wanted(List<string> keys, string key) => keys == null || keys.Contains(key);

        private static Storage Load()
        {
            if (_store != null)
                return _store;
            _storePath = Path.Combine(UnityEngine.Application.persistentDataPath ?? "", "playfab.json");
            if (File.Exists(_storePath))
                _store = JsonConvert.DeserializeObject<Storage>(File.ReadAllText(_storePath));
            return _store ??= new Storage();
        }

        private static void Save()
        {
            File.WriteAllText(_storePath, JsonConvert.SerializeObject(_store, Formatting.Indented));
        }
    }
}

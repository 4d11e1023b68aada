/*
 * Wraps the PlayFab client API in one shared instance. Login or LoginWithFacebook stores the
 * read-data callback, saves PlayFabId and then calls GetUserData. GetUserData requests that id's
 * data, copies the DataInfo entry into UserData, runs DataReader.Instance.ReadPlayerData and then
 * onCompleteReadData, so a login must come first. The other methods store or read publisher data,
 * statistics and leaderboards and hand results to the caller's callback. Errors reach
 * onCatchException as a message through OnCatchException or as a code name through ErrorCallback.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Holds sign-in state and wraps PlayFab client calls; every request reports through callbacks, and
/// failures go to onCatchException.
/// </summary>
public class PlayfabManager
{
	private static PlayfabManager _instance;

	/// <summary>
	/// Raw DataInfo string from the last successful GetUserData; it stays null until then and keeps
	/// its old value when a reply lacks DataInfo.
	/// </summary>
	public string UserData = null;

	public Action<string> onCatchException = null;

	/// <summary>
	/// Replaced by each login call; GetUserData runs it after every successful reply, including an
	/// empty one, but not on error.
	/// </summary>
	public Action onCompleteReadData = null;

	public Action onEmptyUserData = null;
	/// <summary>
	/// Creates the instance on first access and returns that same one afterwards.
	/// </summary>
	public static PlayfabManager I
	{
		get
		{
			PlayfabManager playfabManager;

			if ((playfabManager = _instance) == null)
			{
				playfabManager = new PlayfabManager();
			}
			_instance = playfabManager;
			return _instance;
		}


	}

	public string PlayFabId { get; set; }

	public void Login(string titleId, string name, Action callbackReadData)
	{
		onCompleteReadData = callbackReadData;

		// With CreateAccount set, this signs in to the account tied to the device's unique
		// identifier, creating it on first use.
		LoginWithCustomIDRequest loginRequest = new LoginWithCustomIDRequest()
		{
			TitleId = titleId,
			CreateAccount = true,
			CustomId = SystemInfo.deviceUniqueIdentifier,
		};

		PlayFabClientAPI.LoginWithCustomID(loginRequest,
			result =>
			{
				PlayFabId = result.PlayFabId;

				if (result.NewlyCreated)
				{
					Debug.Log("(new account)");
				}
				else
				{
					Debug.Log("(existing account)");
				}
				// Data is fetched only after the login reply, because GetUserData sends the
				// PlayFabId set just above.
				GetUserData();
			},
			error => { OnCatchException(string.Format("Error logging in player with custom ID:{0}", error.ErrorMessage)); }
		);
	}

	public void LoginWithFacebook(string titleId, string accessToken, Action callbackReadData)
	{
		onCompleteReadData = callbackReadData;

		// A Facebook access token takes the place of the device id as credential; the rest of the
		// flow matches Login.
		LoginWithFacebookRequest loginRequest = new LoginWithFacebookRequest()
		{
			TitleId = titleId,
			CreateAccount = true,
			AccessToken = accessToken,
		};

		PlayFabClientAPI.LoginWithFacebook(loginRequest,
			result =>
			{
				PlayFabId = result.PlayFabId;
				Debug.Log("Got with fb PlayFabID: " + PlayFabId);

				if (result.NewlyCreated)
				{
					Debug.Log("(new account with fb)");
				}
				else
				{
					Debug.Log("(existing account)");
				}
				GetUserData();
			},
			error => { OnCatchException(string.Format("Error logging in player with custom ID:{0}", error.ErrorMessage)); }
		);
	}

	public void UpdateDisplayName(string newName)
	{
		UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest() { DisplayName = newName };

		PlayFabClientAPI.UpdateUserTitleDisplayName(request,
			result => { Debug.Log(result.DisplayName + " : newName"); },
			ErrorCallback
		);
	}

	public void SetUserData(string info)
	{
		// Stores the whole save as one string under DataInfo, the key GetUserData reads back into
		// UserData.
		var request = new UpdateUserDataRequest { Data = new Dictionary<string, string> { { "DataInfo", info } } };

		PlayFabClientAPI.UpdateUserData(request, result => { Debug.Log("Successfully updated user data"); },
			error =>
			{
				Debug.Log("Got error setting user data Ancestor to Arthur");
				Debug.Log(error.ErrorDetails);
				OnCatchException(error.ErrorMessage);
			});
	}

	public void GetUserData()
	{
		// Sends no key list and targets the PlayFabId saved by the login, so it depends on a
		// finished sign-in.
		GetUserDataRequest request = new GetUserDataRequest()
		{
			PlayFabId = PlayFabId,
			Keys = null
		};

		PlayFabClientAPI.GetUserData(request, result =>
		{
			Debug.Log("Got user data:");

			// A null or empty set raises onEmptyUserData, and onCompleteReadData still runs below.
			if (result.Data == null || result.Data.Count == 0)
			{
				Debug.Log("No user data available");
				OnEmptyUserData();
			}
			else
			{
				// For example, a reply holding only other keys logs a warning, leaves UserData as
				// it was and skips ReadPlayerData.
				if (result.Data.ContainsKey("DataInfo"))
				{
					UserData = result.Data["DataInfo"].Value;
					DataReader.Instance.ReadPlayerData();
				}
				else
				{
					Debug.LogWarning("DataInfo isn't found");
				}
			}

			// Runs once the reply is in, so UserData already holds what it brought.
			if (onCompleteReadData != null)
				onCompleteReadData.Invoke();
		}, (error) =>
		{
			Debug.Log("Got error retrieving user data:");
			OnCatchException(error.ErrorMessage);
		});
	}

	/// <summary>
	/// Logs the message and forwards it only when a handler is set; otherwise the failure is just
	/// logged.
	/// </summary>
	private void OnCatchException(string error)
	{
		Debug.Log(error);
		if (onCatchException != null)
		{
			onCatchException.Invoke(error);
		}
	}

	public void GetPublicData(string pfId, Action<string, string, string, string> callbackPublicData)
	{
		var request = new GetUserDataRequest() { PlayFabId = pfId };

		// Reads publisher data, the store SetPublicData writes to, for any player id.
		PlayFabClientAPI.GetUserPublisherData(request, result =>
		{
			Debug.Log("Got user data:" + pfId);
			// Each field defaults to empty, so a reply with Name and Lvl but no IconUrl yields the
			// id, those two values and an empty icon url.
			string name = String.Empty;
			string lvl = String.Empty;
			string iconUrl = String.Empty;

			if (result.Data == null || result.Data.Count == 0)
			{
				Debug.Log("No user data available");
				// Only the player's own empty set raises onEmptyUserData, the event of its own load.
				if (pfId == PlayFabId)
					OnEmptyUserData();
			}
			else
			{
				if (result.Data.ContainsKey("Name"))
				{
					name = result.Data["Name"].Value;
				}
				else
				{
					Debug.LogWarning("Name isn't found");
				}

				if (result.Data.ContainsKey("Lvl"))
				{
					lvl = result.Data["Lvl"].Value;
				}
				else
				{
					Debug.LogWarning("Lvl isn't found");
				}

				if (result.Data.ContainsKey("IconUrl"))
				{
					iconUrl = result.Data["IconUrl"].Value;
				}
				else
				{
					Debug.LogWarning("iconUrl isn't found");
				}
			}

			if (callbackPublicData != null)
			{ callbackPublicData.Invoke(pfId, name, lvl, iconUrl); }

		}, ErrorCallback);
	}

	public void SetPublicData(string name, string lvl, string iconUrl)
	{
		// Writes the three keys GetPublicData reads back, marked with public permission.
		var request = new UpdateUserDataRequest { Data = new Dictionary<string, string> { { "Name", name }, { "Lvl", lvl }, { "IconUrl", iconUrl } }, Permission = UserDataPermission.Public };

		PlayFabClientAPI.UpdateUserPublisherData(request,
		result =>
		{
			Debug.Log("Successfully updated user publisher data");
		}, ErrorCallback);
	}

	public void UpdateStatistics(string statisticName, int statisticValue)
	{
		var statisticsList = new List<StatisticUpdate>();
		statisticsList.Add(new StatisticUpdate { StatisticName = statisticName, Value = statisticValue });
		var request = new UpdatePlayerStatisticsRequest { Statistics = statisticsList };

		// No success callback is passed, so the caller only hears of failures, through
		// ErrorCallback.
		PlayFabClientAPI.UpdatePlayerStatistics(
			request,
			null,
			ErrorCallback);
	}

	public void UpdateStatistics(string statisticName, int statisticValue, uint statisticVersion)
	{
		var statisticsList = new List<StatisticUpdate>();
		// This overload also sets Version, tying the value to that version of the statistic.
		statisticsList.Add(new StatisticUpdate { StatisticName = statisticName, Value = statisticValue, Version = statisticVersion });
		var request = new UpdatePlayerStatisticsRequest { Statistics = statisticsList };

		PlayFabClientAPI.UpdatePlayerStatistics(
			request,
			null,
			ErrorCallback);
	}

	public void GetStatistics(string statisticName, Action<StatisticValue> completeCallback)
	{
		// No names are set on the request; the named statistic is picked out of the returned list.
		var request = new GetPlayerStatisticsRequest();

		PlayFabClientAPI.GetPlayerStatistics(
			request, result =>
			{
				StatisticValue stat = null;

				if (result.Statistics != null)
				{
					// Find returns the first entry with that name or null, and a null list also
					// gives null.
					stat = result.Statistics.Find(x => x.StatisticName == statisticName);

				}

				if (completeCallback != null)
				{
					completeCallback.Invoke(stat);
				}
			},
			ErrorCallback);
	}

	public void GetStatisticsValue(string statisticName, Action<int> completeCallback)
	{
		var request = new GetPlayerStatisticsRequest();

		PlayFabClientAPI.GetPlayerStatistics(
			request, result =>
			{
				// Zero comes back when the list is null or nothing matches, so a missing statistic
				// and a stored zero look alike to the caller.
				int value = 0;

				if (result.Statistics != null)
				{
					StatisticValue stat = result.Statistics.Find(x => x.StatisticName == statisticName);

					if (stat != null)
					{
						value = stat.Value;
					}
				}

				if (completeCallback != null)
				{
					completeCallback.Invoke(value);
				}
			},
			ErrorCallback);
	}

	public void GetStatisticsValue(string statisticName, uint version, Action<int> completeCallback)
	{
		var request = new GetPlayerStatisticsRequest();

		PlayFabClientAPI.GetPlayerStatistics(
			request, result =>
			{
				int value = 0;

				if (result.Statistics != null)
				{
					// Name and version must both match; a value stored for another version of the
					// statistic gives 0.
					StatisticValue stat = result.Statistics.Find(x => x.StatisticName == statisticName && x.Version == version);

					if (stat != null)
					{
						value = stat.Value;
					}
				}

				if (completeCallback != null)
				{
					completeCallback.Invoke(value);
				}
			},
			ErrorCallback);
	}

	public void GetStatisticsVersion(string statisticName, Action<uint> completeCallback)
	{
		var request = new GetPlayerStatisticsRequest();

		PlayFabClientAPI.GetPlayerStatistics(
			request, result =>
			{
				uint version = 0;

				if (result.Statistics != null)
				{
					StatisticValue stat = result.Statistics.Find(x => x.StatisticName == statisticName);

					if (stat != null)
					{
						version = stat.Version;
					}
				}

				if (completeCallback != null)
				{
					completeCallback.Invoke(version);
				}
			},
			ErrorCallback);
	}

	public void GetLeaderboard(string statisticName, Action<List<PlayerLeaderboardEntry>> callbackLeaderboardComplete)
	{
		GetLeaderboardRequest request = new GetLeaderboardRequest { StatisticName = statisticName};

		PlayFabClientAPI.GetLeaderboard(
			request,
			result =>
			{
				// The leaderboard is passed on as received, with no sorting or filtering here.
				if (callbackLeaderboardComplete != null)
					callbackLeaderboardComplete.Invoke(result.Leaderboard);
			},
			ErrorCallback
			);
	}

	/// <summary>
	/// Sends the error code's name, not the message, to onCatchException.
	/// </summary>
	private void ErrorCallback(PlayFabError playFabError)
	{
		Debug.Log(playFabError.Error);
		if (onCatchException != null)
		{
			onCatchException.Invoke(playFabError.Error.ToString());
		}
	}

	private void OnEmptyUserData()
	{
		if (onEmptyUserData != null)
		{
			onEmptyUserData.Invoke();
		}
	}
}

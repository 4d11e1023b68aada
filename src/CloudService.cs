using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using Prime31;
using UnityEngine;
using Object = System.Object;

public class CloudService
{
    private static CloudService _instance;
    public string savedGameId;

    private string loadId;

    public CloudService()
    {
    }

    public static CloudService Instance
    {
        get { return _instance ?? (_instance = new CloudService()); }
    }

    public IEnumerator Login(Action onComplete = null)
    {
        Task loginTask = ParseFacebookUtils.LogInAsync(FBManager.Instance.UserId, FacebookAndroid.getAccessToken(),
            DateTime.Now).ContinueWith((t) =>
            {
                if (t.IsFaulted || t.IsCanceled)
                {
                    Debug.Log("No Login");
                    return t;
                }
                else
                {
                    Debug.Log("Login was successful");
                    return SaveUserData(t.Result, AppModel.Instance.PlayerInfo);
                }
            }).Unwrap();

        // Polls once per frame. The continuation finishes before loginTask completes, so loadId from
        // SaveUserData is set before RemoveOldUser reads it. A failed login or save stops here.
        while (!loginTask.IsCompleted)
            yield return null;
        if (loginTask.IsFaulted || loginTask.IsCanceled)
            yield break;
        RemoveOldUser();
        if (onComplete != null)
            onComplete();
        yield break;
    }

    /// <summary>
    /// Deletes the superseded PlayerInfo record after the account was relinked to another one. Does
    /// nothing for a first-time player, or when there is no other current save.
    /// </summary>
    private void RemoveOldUser()
    {
        if (string.IsNullOrEmpty(loadId) || string.IsNullOrEmpty(ParseController.Instance.ID) || loadId == ParseController.Instance.ID)
            return;
        var query = ParseObject.GetQuery("PlayerInfo");
        query.GetAsync(loadId).ContinueWith((t) =>
        {
            if (t.Result != null)
            {
                var obj = t.Result;
                obj.DeleteAsync();
            }
        });
    }

    public Task SaveUserData(ParseUser pUser, CharacterInfo info)
    {
        var user = pUser;


        user["name"] = info.Name;
        // First sign-in on this account: start the tutorial and link the current save, falling
        // back to the stored objectId. With neither, no link is written.
        if (!user.ContainsKey("gameObjId"))
        {
            AppModel.Instance.GameController.IsTutor = true;
            if (!string.IsNullOrEmpty(ParseController.Instance.ID))
            {
                user["gameObjId"] = ParseController.Instance.ID;
                savedGameId = ParseController.Instance.ID;
            }
            else
            {
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString("objectId")))
                {
                    user["gameObjId"] = PlayerPrefs.GetString("objectId");
                    savedGameId = PlayerPrefs.GetString("objectId");
                }
            }
        }
        else
        {
            loadId = user["gameObjId"].ToString();
            var query = ParseObject.GetQuery("PlayerInfo");
            AppModel.Instance.GameController.IsTutor = false;
            query.GetAsync(loadId).ContinueWith((x) =>
            {
                if (x.Result == null)
                {
                    Debug.Log("null result info");
                    return;
                }
                var obj = x.Result;
                savedGameId = string.IsNullOrEmpty(ParseController.Instance.ID) ? loadId : ParseController.Instance.ID;
                // Ratings may be absent and default to 0. The other fields must exist, and the
                // parsed ones must hold integers.
                var totalRaiting = obj.ContainsKey("totalRaiting") ? obj.Get<int>("totalRaiting") : 0;
                var weekRaiting = obj.ContainsKey("weekRaiting") ? obj.Get<int>("weekRaiting") : 0;
                AppModel.Instance.PlayerInfo.SetNewInfo(obj["gameName"].ToString(), int.Parse(obj["playerHp"].ToString()),
                    int.Parse(obj["playerExp"].ToString()), int.Parse(obj["playerLvl"].ToString()), obj["bow"].ToString(),
                    obj["armour"].ToString(), int.Parse(obj["gold"].ToString()), int.Parse(obj["gems"].ToString()),
                    totalRaiting, weekRaiting,
                    int.Parse(obj["countGames"].ToString()));
                PlayerPrefs.SetString("ScoreId", obj["scoreId"].ToString());
            });
            // Set before the restore finishes. With a current save, the account now points at it,
            // and loadId marks the old one for deletion; without one it keeps the old link.
            if (!string.IsNullOrEmpty(ParseController.Instance.ID))
                user["gameObjId"] = ParseController.Instance.ID;
        }
        return user.SaveAsync();
    }
}

using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using P31RestKit;
public class LeaderboardPopup : MonoBehaviour
{
   

    
    [SerializeField] private List<LeaderboardPersonView> _userPositions;
    private List<LeaderboadrItem> _leaderboard = new List<LeaderboadrItem>();

    public void ShowPopup(List<LeaderboadrItem> leaderboard)
    {
        _leaderboard = leaderboard;
        // Public data is requested only for as many entries as there are view slots.
        for(int i = 0, max= Mathf.Min(_userPositions.Count, leaderboard.Count);i<max;i++)
        {
            GetFullInfo(leaderboard[i]);
        }
        gameObject.SetActive(true);
    }

    private void GetFullInfo(LeaderboadrItem item)
    {
        PlayfabManager.I.GetPublicData(item.PlayFabId, CallbackPublicData);
    }



    
    /// <summary>
    /// The entry is looked up by PlayFab id. Rank picks the slot, so a rank above the slot count
    /// would index out of range.
    /// </summary>
    private void CallbackPublicData(string pfId,string name, string lvl, string iconUrl)
    {
        LeaderboadrItem item = _leaderboard.Find(x => x.PlayFabId == pfId);
        // A reply for an entry of an earlier list has no item here.
        if (item == null)
            return;
        item.UserName = name;
        item.Lvl = lvl;
        item.IconUrl = iconUrl;
        _userPositions[item.Rank - 1].ShowUserPosition(item);
    }

    

    private void ClickClose()
    {
        gameObject.SetActive(false);
    }
}

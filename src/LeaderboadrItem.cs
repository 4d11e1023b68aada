/*
 * Holds one leaderboard row, built either from explicit values or from a PlayFab leaderboard
 * entry. Name, level and icon URL stay settable so that they can be filled in after a public-data
 * lookup, while rank and score are fixed once built.
 */
using UnityEngine;
using MiniJSON;
using P31RestKit;
using PlayFab.ClientModels;
using PlayFab;

public class LeaderboadrItem : MonoBehaviour
{
    string _dateCreate;
    string _scoreId;
    int _score = 0;
    int _rank = 0;

        
    /// <summary>
    /// Here the rank is stored as given, with no shift from a zero-based position.
    /// </summary>
    public LeaderboadrItem(int rank, string uName, int score, string lvl, string iconUrl =null)
    {
        _rank = rank;
        UserName = uName;
        _score = score;
        Lvl = lvl;
        IconUrl = iconUrl;
    }

    public LeaderboadrItem(PlayerLeaderboardEntry playerLeaderboardEntry)
    {
        // PlayFab positions start at 0. Rank starts at 1 and is also used as the view slot index
        // plus 1.
        _rank = playerLeaderboardEntry.Position + 1;
        UserName = playerLeaderboardEntry.DisplayName;
        _score = playerLeaderboardEntry.StatValue;
        PlayFabId = playerLeaderboardEntry.PlayFabId;
    }

    public string UserName { get; set; }

    public string DateCreate
    {
        get { return _dateCreate; }
    }

    public string ScoreId
    {
        get { return _scoreId; }
    }

    public int Score
    {
        get { return _score; }
    }

    public int Rank
    {
        get { return _rank; }
    }

    public string Lvl { get; set; }
    public string IconUrl { get; set; }
    public string PlayFabId { get; private set; }

}

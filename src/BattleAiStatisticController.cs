/*
 * Counts shots, hits and results for the two sides of an AI battle. The Add methods route each
 * event to the player's or the opponent's BattleStatistic by a flag. SetWin stores the latest
 * result and adds to running win tallies.
 */
using UnityEngine;

public class BattleAiStatisticController : MonoBehaviour
{
    public int CurrentCategory = 0;
    
    #region Public fields

    public BattleStatistic PlayerStatistic { get; private set; }
     
    public BattleStatistic OpponentStatistic { get; private set; }
    
    public bool IsWin { get; private set; }
    
    public int PlayerWin { get; private set; }
    
    public int OpponentWin { get; private set; }
    
    public BattleAiStatisticController()
    {
        Init();
    }
     
    #endregion
    #region Public methods

    /// <summary>
    /// Replaces both per-battle statistics, but leaves PlayerWin and OpponentWin untouched, so the
    /// win tallies survive across battles.
    /// </summary>
    public void Init()
    {
        PlayerStatistic = new BattleStatistic();
        OpponentStatistic = new BattleStatistic();
    }

    public void AddShotToStatistic(bool playerShot)
    {
        if (playerShot)
        {
            PlayerStatistic.AddShot();
        }
        else
        {
            OpponentStatistic.AddShot();
        }
    }

    public void AddHitToStatistic(bool playerShot, bool isHeadShot = false)
    {
        if (playerShot)
        {
            PlayerStatistic.HitPlayer(isHeadShot);
        }
        else
        {
            OpponentStatistic.HitPlayer(isHeadShot);
        }
    }

    public void SetWin(bool playerWin)
    {
        // IsWin holds only the most recent result. The result screen reads it to choose the prize
        // text and the gold paid out.
        IsWin = playerWin;
        if (playerWin)
        {
            PlayerWin++;
        }
        else
        {
            OpponentWin++;
        }
    }

    #endregion
}

/*
 * Turns one battle into a rating change from the arena category, the level gap, the games played
 * and the rating gap.
 */
using UnityEngine;

public class RatingCalculate : MonoBehaviour
{
    public RatingCalculate()
    {
    }

   
    private static int[] _arrayDeltaRating = {-310,-270,-230,-190,-150,-130,-110,
        -90,-70,-50,-40,-30,-20,-10,-5,
        5,10,20,30,40,50,70,90,
        110,130,150,190,230,270,310};

    private static int[] _arrayExpectedValue = {80,78,76,74,72,70,68,66,64,62,60,58,56,54,52,50,48,46,44,42,40,38,36,34,32,30,28,26,24,22,20};

    /// <summary>
    /// A win gives category × level factor × new-player factor × expected value / 10, and a loss
    /// gives −category × (2 − level factor) × (100 − expected) / 10. For category 3, equal levels,
    /// 12 games and equal ratings, a win gives +15 and a loss −15.
    /// </summary>
    public static int GetRating(bool isWin, int arenaCategory, CharacterInfo player, CharacterInfo opponent)
    {
        int basicValue = arenaCategory;

        float modificatorLvl = GetModificatorLvl(player.Lvl, opponent.Lvl);

        float modificatorNewPlayer = GetModificatorNewPlayer(player.CountGames);

        int expectedValue = GetExpectedValue(player.TotalRating, opponent.TotalRating);

        return isWin ? (int)(basicValue * modificatorLvl * modificatorNewPlayer * expectedValue / 10.0f) : (int)(-basicValue * (2 - modificatorLvl) * (100 - expectedValue) / 10.0f);
    }

    private static float GetModificatorLvl(int playerLvl, int opponentLvl)
    {
        // Integer division buckets the level gap by tens: equal levels give 1.0, being 10 above
        // gives 0.9 and being 10 below gives 1.1.
        int levelDelta = (playerLvl - opponentLvl +40) / 10;
        return 1.4f - levelDelta/10.0f;
    }
    private static float GetModificatorNewPlayer(int countGame)
    {
        if (countGame > 10)
        {
            return 1;
        }
        else if (countGame > 5)
        {
            return 1.5f;
        }
        else
        {
            return 2;
        }
    }
    private static int GetExpectedValue(int playerRating, int opponentRating)
    {
        int deltaRating = playerRating - opponentRating;
        // The first threshold above the rating gap picks the value: a gap of 0 gives 50 and −400
        // gives 80, while gaps of 310 or more fall through to 20.
        for (int i = 0; i < _arrayDeltaRating.Length; i++)
        {
            if (deltaRating < _arrayDeltaRating[i])
            {
                return _arrayExpectedValue[i];
            }
        }

        return _arrayExpectedValue[_arrayExpectedValue.Length - 1];
    }
}

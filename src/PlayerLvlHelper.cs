/*
 * Maps player levels to experience thresholds from a fixed table, and to a capped category.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PlayerLvlHelper
{
    private static List<int> _experienceToNextLvl;

    static PlayerLvlHelper()
    {
        _experienceToNextLvl = new List<int>(){0, 10, 30, 50, 70, 90, 110, 130, 150, 170, 320, 340, 360, 380, 400, 420, 440, 460, 480, 500, 
            1000, 1020, 1040, 1060, 1080, 1100, 1120, 1140, 1160, 1180, 1780, 1800, 1820, 1840, 1860, 1880, 1900, 1920, 1940, 1960, 1980};
    }

    public static int GetPlayerCategory(int playerLvl)
    {
        // Groups levels into tens and caps the result at 4. For example, level 25 gives 2, and
        // both 47 and 60 give 4.
        return Mathf.Min((playerLvl / 10), 4);
    }

    public static int GetExpToNextLvl(int lvl)
    {
        // The table has 41 entries, indexed 0 to 40. Level 3 needs 50, and any level above 40 gets
        // 0.
        if(lvl > _experienceToNextLvl.Count - 1)
        {
            return 0;
        }
        return _experienceToNextLvl[lvl];
    }
}

/*
 * Stores the player's energy in PlayerPrefs under the key energy, clamped to the range 0 to
 * MaxEnergy (10) on every change, so 8 plus 5 saves 10.
 */
using System.Linq;
using UnityEngine;

public static class PlayerEnergyManager
{
    public static void AddEnergy(int value)
    {
        PlayerPrefs.SetInt("energy", Mathf.Min(MaxEnergy, EnergyCount + value));
    }

    public static void RemoveEnergy(int value)
    {
        PlayerPrefs.SetInt("energy", Mathf.Max(0, EnergyCount - value));
    }

    public static bool IsEnergyFull
    {
        get
        {
            return EnergyCount == MaxEnergy;
        }
    }

    public static int EnergyCount
    {
        get
        {
            // A player with no saved value starts full at 10, so IsEnergyFull is true before any
            // change is stored.
            return PlayerPrefs.HasKey("energy") ? PlayerPrefs.GetInt("energy") : 10;
        }
    }

    public static int MaxEnergy
    {
        get
        {
            return 10;
        }
    }
}

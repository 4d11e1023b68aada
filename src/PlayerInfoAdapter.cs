/*
 * Plain property bag that mirrors CharacterInfo for saving and transfer, converting in both
 * directions.
 */
using System.Collections.Generic;

public class PlayerInfoAdapter
{
    public int HitPoints { get; set; }
    public int Experience { get; set; }
    public int Lvl { get; set; }
    public int Gold { get; set; }
    public int Gems { get; set; }

    public string Name { get; set; }
    public string AccessToken { get; set; }
    public string IconUrl { get; set; }
    public int TotalRating { get; set; }
    public int WeekRating { get; set; }
    public string ScoreId { get; set; }

    public int CountGames { get; set; }

    public string Bow { get; set; }
    public string Armour { get; set; }
    public PowerUp PowerUp { get; set; }
    public bool IsTutorComplete { get; set; }

    public List<string> InventoryItemsIds { get; set; }
    public Dictionary<PowerUp, int> PowerUps{ get; set; }

    public Dictionary<ArrowType, int> Arrows{ get; set; }

    public PlayerInfoAdapter()
    {
    }

    /// <summary>
    /// Bow and Armour must be non-null, since only their names are copied. The collections are
    /// shared by reference, not copied. IsTutorComplete is the inverse of the current tutorial
    /// flag, and PeriodRate is carried as WeekRating.
    /// </summary>
    public PlayerInfoAdapter(CharacterInfo characterInfo)
    {
        HitPoints = characterInfo.HitPoints;
        Experience = characterInfo.Experience;
        Lvl = characterInfo.Lvl;
        Gold = characterInfo.Gold;
        Gems = characterInfo.Gems;
        Name = characterInfo.Name;        
        IconUrl = characterInfo.IconUrl;
        TotalRating = characterInfo.TotalRating;
        WeekRating = characterInfo.PeriodRate;
        ScoreId = characterInfo.ScoreId;
        CountGames = characterInfo.CountGames;
        Bow = characterInfo.Bow.Name;
        Armour = characterInfo.Armour.Name;
        PowerUp = characterInfo.PowerUp;
        Arrows = characterInfo.Arrows;
        PowerUps = characterInfo.PowerUps;
        InventoryItemsIds = characterInfo.InventoryItemsIds;
        AccessToken = characterInfo.AccessToken;
        IsTutorComplete = !AppModel.Instance.GameController.IsTutor;
    }

    /// <summary>
    /// WeekRating, ScoreId, CountGames, PowerUp and IsTutorComplete are not passed back, so the
    /// rebuilt instance starts with defaults for those.
    /// </summary>
    public CharacterInfo ToCharacterInfo() 
    {
        return new CharacterInfo(Name, HitPoints, Experience, Lvl, Bow, Armour, TotalRating, IconUrl, AccessToken, Gold, Gems, Arrows, PowerUps, InventoryItemsIds);
    }

}

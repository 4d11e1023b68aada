/*
 * Holds one character's stats, money, equipment and consumable counts, and writes them to
 * PlayerPrefs. Most mutators change a field, hand AppModel's PlayerInfo to
 * DataReader.SavePlayerInfo, and then call Save to write this instance locally. Load rebuilds an
 * instance from the same PlayerPrefs keys, or returns defaults when no saved name exists.
 * AddExperience and LevelUp advance the level using PlayerLvlHelper thresholds. ToString and
 * FromJson carry a subset of the fields as MiniJSON text, and CreateBotInfo builds an opponent
 * scaled to the current player's level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MiniJSON;
using UnityEngine;

public class CharacterInfo
{
    #region Fields

    public List<string> InventoryItemsIds = new List<string>();

    /// <summary>
    /// Equipped arrow per slot index. It starts with slots 0, 1 and 2, each holding SimpleArrow,
    /// and is separate from the owned counts in _arrows.
    /// </summary>
    private Dictionary<int, ArrowType> _currentArrows = new Dictionary<int, ArrowType> { { 0, ArrowType.SimpleArrow}, {1, ArrowType.SimpleArrow}, {2, ArrowType.SimpleArrow} };
    private Dictionary<PowerUp, int> _powerUps = new Dictionary<PowerUp, int>();
    private Dictionary<ArrowType, int> _arrows = new Dictionary<ArrowType, int>();

    /// <summary>
    /// LevelUp invokes this once for every level gained, so it must be assigned before any
    /// experience can cause a level-up.
    /// </summary>
    public Action LevelUpAction;

    #endregion

    #region Constructors

    /// <summary>
    /// Takes the supplied dictionaries and list as they are, so the caller and this instance share
    /// the same collection objects.
    /// </summary>
    public CharacterInfo(string characterName, int hp, int exp, int lvl, string bowName, string armourName, int tRating, string iconUrl, string accessToken, int gold, int gems,
        Dictionary<ArrowType, int> arrows, Dictionary<PowerUp, int> powerUps, List<string> inventory)
    {
        Name = characterName;
        HitPoints = hp;
        Experience = exp;
        Lvl = lvl;
        // The lookup result is cast with 'as', so a name that resolves to a non-bow item leaves
        // Bow null.
        Bow = ItemManager.Instance.GetItemByName(bowName) as BowInfo;
        Armour = ItemManager.Instance.GetItemByName(armourName) as ArmourInfo;
        TotalRating = tRating;
        IconUrl = iconUrl;
        AccessToken = accessToken;
        Gold = gold;
        Gems = gems;
        Arrows = arrows;
        PowerUps = powerUps;
        InventoryItemsIds = inventory;
    }

    /// <summary>
    /// Gold and Gems stay 0 here, and the power-up, arrow and inventory collections stay at their
    /// empty initial values.
    /// </summary>
    public CharacterInfo(string characterName, int hp, int exp, int lvl, string bowName, string armourName, int tRating, string iconUrl, string accessToken)
    {
        Name = characterName;
        HitPoints = hp;
        Experience = exp;
        Lvl = lvl;
        Bow = ItemManager.Instance.GetItemByName(bowName) as BowInfo;
        Armour = ItemManager.Instance.GetItemByName(armourName) as ArmourInfo;
        TotalRating = tRating;
        IconUrl = iconUrl;
        AccessToken = accessToken;
    }

    /// <summary>
    /// Ids are converted to strings for the lookup. CreateBotInfo passes 100-based bow ids and
    /// 200-based armour ids.
    /// </summary>
    public CharacterInfo(string characterName, int hp, int exp, int lvl, int bowId, int armourId, int tRating, string iconUrl, string accessToken)
    {
        Name = characterName;
        HitPoints = hp;
        Experience = exp;
        Lvl = lvl;
        Bow = ItemManager.Instance.GetItemById(bowId.ToString()) as BowInfo;
        Armour = ItemManager.Instance.GetItemById(armourId.ToString()) as ArmourInfo;
        TotalRating = tRating;
        IconUrl = iconUrl;
        AccessToken = accessToken;
    }

    #endregion

    #region Properties

    public int HitPoints { get; private set; }
    public int Experience { get; private set; }
    public int Lvl { get; private set; }
    public int Gold { get; private set; }
    public int Gems { get; private set; }
    public string Name { get; private set; }
    public string IconUrl { get; private set; }
    public int TotalRating { get; private set; }
    /// <summary>
    /// This value is kept in memory only. Save does not write it, and PlayerInfoAdapter copies it
    /// as WeekRating.
    /// </summary>
    public int PeriodRate { get; set; }
    public string ScoreId { get; private set; }
    public int CountGames { get; private set; }

    public BowInfo Bow { get; private set; }
    public ArmourInfo Armour { get; private set; }
    public PowerUp PowerUp { get; private set; }

    public Dictionary<PowerUp, int> PowerUps
    {
        get
        {
            return _powerUps;
        }

        set
        {
            _powerUps = value;
        }
    }

    public Dictionary<ArrowType, int> Arrows
    {
        get
        {
            return _arrows;
        }

        set
        {
            _arrows = value;
        }
    }

    public string AccessToken { get; set; }

    #endregion

    #region Public Methods

    /// <summary>
    /// A type with no entry counts as 0, so callers never need to check for the key first.
    /// </summary>
    public int GetInventoryItemsCount(PowerUp type)
    {
        if (_powerUps.ContainsKey(type))
        {
            return _powerUps[type];
        }
        return 0;
    }

    public int GetInventoryItemsCount(ArrowType type)
    {
        if (_arrows.ContainsKey(type))
        {
            return _arrows[type];
        }
        return 0;
    }

    /// <summary>
    /// Creates the entry on first add. For example, adding 3 potions to an existing 2 gives 5,
    /// while adding to a missing key stores 3.
    /// </summary>
    public void AddItemToInventory(PowerUp item, int count = 1)
    {
        if (_powerUps.ContainsKey(item))
        {
            _powerUps[item] += count;
        }
        else
        {
            _powerUps.Add(item, count);
        }
        // The app-wide PlayerInfo is sent to DataReader, which is not necessarily this instance,
        // and then this instance is written to PlayerPrefs.
        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
        Save();
    }

    public void AddItemToInventory(ArrowType item, int count = 1)
    {
        if (_arrows.ContainsKey(item))
        {
            _arrows[item] += count;
        }
        else
        {
            _arrows.Add(item, count);
        }
        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
        Save();
    }

    /// <summary>
    /// Counts never drop below 0, and an entry that reaches 0 stays in the dictionary. The saves
    /// still run even when nothing changed.
    /// </summary>
    public void RemoveItemFromInventory(PowerUp item)
    {
        if (_powerUps.ContainsKey(item) && _powerUps[item] > 0)
        {
            _powerUps[item]--;
        }
        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
        Save();
    }

    public void RemoveItemFromInventory(ArrowType item)
    {
        if (_arrows.ContainsKey(item) && _arrows[item] > 0)
        {
            _arrows[item]--;
        }
        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
        Save();
    }

    public void SetItemForBattle(PowerUp item)
    {
        PowerUp = item;
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a slot that was never set. Only 0 to
    /// 2 exist unless SwitchArrow adds more.
    /// </summary>
    public ArrowType GetAvailableArrow(int index)
    {
        return _currentArrows[index];
    }

    /// <summary>
    /// Assigning through the indexer replaces the slot's arrow, or creates the slot if that index
    /// is new.
    /// </summary>
    public void SwitchArrow(int index, ArrowType type)
    {
        _currentArrows[index] = type;
    }

    /// <summary>
    /// Checks every equipped slot, so a type sitting in any slot counts as equipped.
    /// </summary>
    public bool IsArrowEquiped(ArrowType type)
    {
        return _currentArrows.ContainsValue(type);
    }

    /// <summary>
    /// Recomputed on each read from the current Lvl, so it changes as soon as LevelUp runs.
    /// </summary>
    public int ExpToNextLvl { get { return PlayerLvlHelper.GetExpToNextLvl(Lvl); } }

    public void CheatLvl()
    {
        Lvl += 10;
        Gold += 100;
        Gems += 100;
    }

    public void AddMoney(MoneyType type, int value)
    {
        switch (type)
        {
            case MoneyType.Gold:
                Gold += value;
                break;
            case MoneyType.Gems:
                Gems += value;
                break;
        }
        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
        Save();
    }

    public void SetMoney(int gold, int gems)
    {
        Gold = gold;
        Gems = gems;
        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
        Save();
    }

    /// <summary>
    /// Any money type other than Gold or Gems reports not enough.
    /// </summary>
    private bool IsEnoughMoney(MoneyType type, int value)
    {
        switch (type)
        {
            case MoneyType.Gold:
                return Gold >= value;
            case MoneyType.Gems:
                return Gems >= value;
        }
        return false;
    }

    /// <summary>
    /// Nothing changes and only notEnoughMoneyCallback runs when the balance is short. On success,
    /// the balance drops, Save runs, and then callback runs.
    /// </summary>
    public void RemoveMoney(MoneyType type, int value, Action callback = null, Action notEnoughMoneyCallback = null)
    {
        if (IsEnoughMoney(type, value))
        {
            switch (type)
            {
                case MoneyType.Gold:
                    // After the IsEnoughMoney check the difference is normally at least 0. The Max
                    // call keeps the balance at 0 or above if value is negative-free but larger.
                    Gold = Mathf.Max(0, Gold - value);
                    break;
                case MoneyType.Gems:
                    Gems = Mathf.Max(0, Gems - value);
                    break;
            }
            Save();
            if (callback != null) { callback(); }
        }
        else
        {
            if (notEnoughMoneyCallback != null) { notEnoughMoneyCallback(); } 
        }
    }

    /// <summary>
    /// Looks the item up by name and casts it to the slot's type. Any item type other than Bow or
    /// Armour leaves the equipment unchanged, but both saves still run.
    /// </summary>
    public void Equip(ItemType itemType, string itemName)
    {
        var item = ItemManager.Instance.GetItemByName(itemName);
        switch (itemType)
        {
            case ItemType.Bow:
                Bow = item as BowInfo;
                break;
            case ItemType.Armour:
                Armour = item as ArmourInfo;
                break;
        }
        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
        Save();
    }

    /// <summary>
    /// Resolves the item type from its id and then compares that id with the equipped item's Id.
    /// Ids of other types return false.
    /// </summary>
    public bool IsEquiped(string itemId)
    {
        var type = ItemManager.Instance.GetItemTypeById(itemId);
        switch (type)
        {
            case ItemType.Bow:
                return Bow.Id == itemId;
            case ItemType.Armour:
                return Armour.Id == itemId;
        }
        return false;
    }

    public void AddToInventory(string id)
    {
        InventoryItemsIds.Add(id);
        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
        Save();
    }

    /// <summary>
    /// The surplus carries over across a level-up. For example, at Lvl 2 with 25 experience, adding
    /// 20 gives 45, which meets the threshold of 30, so experience becomes 15 and the level becomes
    /// 3. The recursive call with 0 then checks against 50 and stops.
    /// </summary>
    public void AddExperience(int value)
    {
        // Experience is not accumulated at the maximum level.
        if (Lvl == GameConstants.MaxLvl)
        {
            return;
        }
        Experience += value;
        if (Experience >= ExpToNextLvl)
        {
            // The threshold is subtracted before LevelUp, so it uses the old level's requirement.
            Experience -= ExpToNextLvl;
            LevelUp();
            // Re-checks the new level's threshold so that one large gain can raise several levels.
            // Each nested call also runs both saves.
            AddExperience(0);
        }

        DataReader.Instance.SavePlayerInfo(AppModel.Instance.PlayerInfo);
        Save();
    }

    /// <summary>
    /// Adds one level and 5 hit points, then notifies listeners. Above level 7, the rating prompt
    /// is shown on each level-up.
    /// </summary>
    public void LevelUp()
    {
        Lvl++;
        HitPoints += 5;
        LevelUpAction();
        if (Lvl > 7)
        {
            UniRate.Instance.ShowPrompt();
        }

    }

    public void AddRating(int value)
    {
        TotalRating += value;
        Save();
    }

    public void AddPeriodRate(int value)
    {
        PeriodRate += value;
        Save();
    }

    /// <summary>
    /// Copies the player's hit points and rating but randomises the level and equipment. The name
    /// is the fixed AI name in AI battles, and a generated name otherwise.
    /// </summary>
    public static CharacterInfo CreateBotInfo()
    {
        var name = AppModel.Instance.GameController.CurrentBattleType == BattleType.AI ? GameConstants.AI_NAME : NameGenerator.GetBotName();
        var hp = AppModel.Instance.PlayerInfo.HitPoints;
        var lvl = AppModel.Instance.PlayerInfo.Lvl;
        // The int overload of Random.Range excludes its maximum. At player level 10 the bot level
        // falls in 5 to 14, and at level 3 the lower bound is raised to 2, giving 2 to 7.
        var botLvl = UnityEngine.Random.Range(Mathf.Max(2, lvl-5), lvl + 5);
        var bowName = AppModel.Instance.PlayerInfo.Bow.Name;
        var armourName = AppModel.Instance.PlayerInfo.Armour.Name;
        var raiting = AppModel.Instance.PlayerInfo.TotalRating;
        // The highest fitting index itself is excluded. For example, if
        // GetMaxItemIndexForCurrentLevel returns 4, the pick is 1, 2 or 3. When it returns 1,
        // Unity returns the minimum, 1.
        var bowIndex = UnityEngine.Random.Range(1, GetMaxItemIndexForCurrentLevel(botLvl, ItemType.Bow));
        var armourIndex = UnityEngine.Random.Range(1, GetMaxItemIndexForCurrentLevel(botLvl, ItemType.Armour));

        // Bow and armour indexes become ids 101 and up and 201 and up, which the id-based
        // constructor looks up.
        return new CharacterInfo(name, hp, 0, botLvl, 100 + bowIndex, 200 + armourIndex, raiting, string.Empty, string.Empty);
    }

    /// <summary>
    /// Walks the type's list from the end, so the first match is the last-listed item whose
    /// required level is at or below lvl. It returns 1 when none fits.
    /// </summary>
    private static int GetMaxItemIndexForCurrentLevel(int lvl, ItemType type)
    {
        var items = ItemManager.Instance.GetItemsByType(type);
        for (int i = items.Count - 1; i > -1; i--)
        {
            if (items[i].Lvl <= lvl)
            {
                // Keeps only the last two digits of the numeric id. For example, id "104" gives 4.
                return int.Parse(items[i].Id) % 100;
            }
        }
        return 1;
    }

    /// <summary>
    /// Overwrites the synced stats and saves locally. IconUrl, AccessToken, inventory and
    /// consumable counts are left unchanged.
    /// </summary>
    public void SetNewInfo(string characterName, int hp, int exp, int lvl, string bowName, string armourName, int gold, int gems, int totalRating, int weekRaiting, int countGames)
    {
        Name = characterName;
        HitPoints = hp;
        Experience = exp;
        Lvl = lvl;
        Bow = ItemManager.Instance.GetItemByName(bowName) as BowInfo;
        Armour = ItemManager.Instance.GetItemByName(armourName) as ArmourInfo;
        Gold = gold;
        Gems = gems;
        TotalRating = totalRating;
        CountGames = countGames;

        Debug.Log("ParseController.Instance.UpdatePlayerWeekRaiting:");

        Save();
    }

    public void SetNewName(string name)
    {
        Name = name;
        Debug.Log("SetNewName:"+name);
        Save();
    }

    /// <summary>
    /// Writes to the "urlIcon" key that Load reads back. Save itself never writes this key.
    /// </summary>
    public void SetNewIconUrl(string url)
    {
        IconUrl = url;
        PlayerPrefs.SetString("urlIcon", url);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Bow and Armour must be non-null, because their names are dereferenced here.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetString("playerName", Name);
        PlayerPrefs.SetInt("playerHp", HitPoints);
        PlayerPrefs.SetInt("playerExp", Experience);
        PlayerPrefs.SetInt("playerLvl", Lvl);
        PlayerPrefs.SetInt("gold", Gold);
        PlayerPrefs.SetInt("gems", Gems);
        PlayerPrefs.SetString("bow", Bow.Name);
        PlayerPrefs.SetString("armour", Armour.Name);
        PlayerPrefs.SetInt("totalRaiting", TotalRating);
        PlayerPrefs.SetInt("countGames", CountGames);
        
        if (InventoryItemsIds != null)
        {
            // Each id is followed by ';'. For example, ids "a" and "b" are stored as "a;b;".
            var inventoryBuilder = new StringBuilder();
            foreach (var item in InventoryItemsIds)
            {
                inventoryBuilder.Append(item).Append(";");
            }
            PlayerPrefs.SetString("inventory", inventoryBuilder.ToString());
        }

        if (PowerUps != null)
        {
            foreach (var item in PowerUps)
            {
                // Each power-up and arrow count is stored under its enum member name as the key.
                // Power-up and arrow names share the same key space.
                PlayerPrefs.SetInt(item.Key.ToString(), item.Value);
            }
        }
        
        if (Arrows != null)
        {
            foreach (var item in Arrows)
            {
                PlayerPrefs.SetInt(item.Key.ToString(), item.Value);
            }
        }  
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only enum members that have a saved key get an entry, so members that were never saved stay
    /// absent and report 0.
    /// </summary>
    public void LoadPowerUpsFromSaves()
    {
        // Clearing first keeps Add from throwing on keys already present if this runs again.
        _powerUps.Clear();
        foreach (var item in Enum.GetNames(typeof(PowerUp)))
        {
            // None is never loaded as a power-up count.
            if (item == global::PowerUp.None.ToString())
                continue;
            if (PlayerPrefs.HasKey(item))
                _powerUps.Add((PowerUp)Enum.Parse(typeof(PowerUp), item), PlayerPrefs.GetInt(item));
        }
    }

    public void LoadArrowsFromSaves()
    {
        _arrows.Clear();
        foreach (var item in Enum.GetNames(typeof(ArrowType)))
        {
            // SimpleArrow is never loaded, so its count is not restored from saves.
            if (item == ArrowType.SimpleArrow.ToString())
                continue;
            if (PlayerPrefs.HasKey(item))
                _arrows.Add((ArrowType)Enum.Parse(typeof(ArrowType), item), PlayerPrefs.GetInt(item));
        }
    }

    /// <summary>
    /// The presence of "playerName" decides whether any save exists. Without it, a fresh level 1
    /// character with default name, hit points, bow and armour is returned.
    /// </summary>
    public static CharacterInfo Load()
    {
        var characterInfo = new CharacterInfo(GameConstants.DefaultPlayerName, GameConstants.BaseHp, 0, 1, GameConstants.DefaultBow, GameConstants.DefaultArmour, 0, string.Empty, string.Empty);
        if (PlayerPrefs.HasKey("playerName"))
        {
            var characterName = PlayerPrefs.GetString("playerName");
            var characterHp = PlayerPrefs.GetInt("playerHp");
            var characterExp = PlayerPrefs.GetInt("playerExp");
            var characterLvl = PlayerPrefs.GetInt("playerLvl");
            var bowName = PlayerPrefs.GetString("bow");
            var armourName = PlayerPrefs.GetString("armour");
            var totalRating = PlayerPrefs.GetInt("totalRaiting");
            var iconUrl = PlayerPrefs.GetString("urlIcon");
            var accessToken = PlayerPrefs.GetString("accessToken");
            // The trailing ';' from Save would make Split yield a final empty id, so empty ids are dropped.
            var inventory = PlayerPrefs.GetString("inventory").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            // Money, games count and consumables are applied after construction, because the
            // constructor used here does not take them.
            characterInfo = new CharacterInfo(characterName, characterHp, characterExp, characterLvl, bowName, armourName, totalRating, iconUrl, accessToken);
            characterInfo.InventoryItemsIds = inventory;
            characterInfo.Gold = PlayerPrefs.GetInt("gold");
            characterInfo.Gems = PlayerPrefs.GetInt("gems");
            characterInfo.CountGames = PlayerPrefs.GetInt("countGames");
            characterInfo.LoadPowerUpsFromSaves();
            characterInfo.LoadArrowsFromSaves();
        }
        return characterInfo; 
    }

    public override string ToString()
    {
        // The keys match the PlayerPrefs names where fields overlap. The icon URL is read from
        // FBManager rather than from IconUrl, and a null Bow or Armour is written as an empty
        // string.
        return Json.Serialize(new Dictionary<string, object>()
        {
            {"playerName", Name},
            {"playerHp", HitPoints},
            {"playerExp", Experience},
            {"playerLvl", Lvl},
            {"bow", Bow == null ? string.Empty : Bow.Name},
            {"armour", Armour == null ? string.Empty : Armour.Name},
            {"totalRaiting", TotalRating},
            {"iconUrl", FBManager.Instance.UserIconUrl},
            {"gold", Gold},
            {"gems", Gems},
            {"accessToken", AccessToken},
            {"Arrows", Arrows},
            {"PowerUps", PowerUps},
            { "InentaryItems", InventoryItemsIds }
        });
    }

    /// <summary>
    /// Restores only identity, stats, equipment and rating. Money, consumables and inventory are
    /// not read, and the access token comes back empty.
    /// </summary>
    public static CharacterInfo FromJson(string json)
    {
        var dict = Json.Deserialize(json) as IDictionary<string, object>;
        var characterName = (string)dict["playerName"];
        // MiniJSON yields whole numbers as long, so each value is unboxed as long before narrowing
        // to int. Casting straight to int would throw.
        var characterHp = (int)(long)dict["playerHp"];
        var characterExp = (int)(long)dict["playerExp"];
        var characterLvl = (int)(long)dict["playerLvl"];
        var bowName = (string)dict["bow"];
        var armourName = (string)dict["armour"];
        var totalRating = (int)(long)dict["totalRaiting"];
        var iconUrl = (string)dict["iconUrl"];

        return new CharacterInfo(characterName, characterHp, characterExp, characterLvl, bowName, armourName, totalRating, iconUrl, string.Empty);
    }


    #endregion
}

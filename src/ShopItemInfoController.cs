/*
 * Controls one shop row for a single item. Initialize stores the item and callbacks, fills in the
 * name, icon and stats, and chooses between equip mode and price mode. It also locks the row when
 * the item's level is above the player's. The buy handlers look the item up again by name in
 * ItemManager and spend gold or gems through PlayerInfo.RemoveMoney with success and shortage
 * callbacks, or route Money items through a Prime31 IAP purchase. Each handler then refreshes the
 * stats text and button mode. The equip handler records the choice in PlayerInfo and advances the
 * tutorial.
 */
using UnityEngine;
using System.Text;
using Action = System.Action;

public class ShopItemInfoController : MonoBehaviour
{
    /// <summary>
    /// The lists collect this toggle and register it with their toggle group.
    /// </summary>
    public tk2dUIToggleButton EquipButton;    

    [SerializeField] private ShadowTextController _name;
    [SerializeField] private tk2dSprite _nameBack;
    [SerializeField] private tk2dSprite _icon;
    [SerializeField] private ShadowTextController _priceGold;
    [SerializeField] private ShadowTextController _priceGem;
    [SerializeField] private ShadowTextController _additionalInfo;
    [SerializeField] private GameObject _buyButton;
    [SerializeField] private GameObject _equipButton;
    [SerializeField] private GameObject _realButton;
    [SerializeField] private ShadowTextController _inviteValue;
    [SerializeField] private GameObject _info;
    [SerializeField] private GameObject _block;
    [SerializeField] private ShadowTextController _unlockLvl;

    /// <summary>
    /// True only for bows and armour. Other types always show prices instead of an equip toggle.
    /// </summary>
    private bool _canEquip;
    private Action _notEnoughMoneyCallback;
    /// <summary>
    /// Called after a successful purchase. The open-items popup passes null and also switches the
    /// buy controls off.
    /// </summary>
    private Action _buyCallback;  

    private readonly Color _red = new Color(0.804f, 0.257f, 0.157f);
    private readonly Color _gold = new Color(0.804f, 0.584f, 0f);
    private readonly Color _purple = new Color(0.47f, 0.196f, 0.569f);

    public System.Action onTutorEquiped;
    public IItemInfo ItemInfo { get; private set; }

    public void Initialize(IItemInfo info, Action buyCallback, Action notEnoughMoneyCallback)
    {
        ItemInfo = info;        
        _buyCallback = buyCallback;
        _notEnoughMoneyCallback = notEnoughMoneyCallback;   

        _name.SetText(info.Name);
        _icon.SetSprite(info.Icon);

        // Must be set before SetEquipOrBuyButton, which reads it.
        _canEquip = IfItemCanEquip(info.Type);        
        
        SetEquipOrBuyButton(info);
        SetAdditionalInfo(info);
        SetLvlUnlock(info.Lvl);        
    }

    private void SetLvlUnlock(int lvl)
    {
        // An item whose level equals the player's level is already unlocked. Only a higher level
        // hides the info panel and shows the required level.
        if(lvl > AppModel.Instance.PlayerInfo.Lvl)
        {
            _info.SetActive(false);
            _unlockLvl.SetText(lvl.ToString());
            _block.SetActive(true);
        }
        else
        {
            _info.SetActive(true);
            _block.SetActive(false);
        }
    }

    private bool IfItemCanEquip(ItemType type)
    {
        switch (type)
        {
            case ItemType.Bow: return true;
            case ItemType.Armour: return true;            
            default: return false;
        }
    }

    private void SetEquipOrBuyButton(IItemInfo info)
    {
        // The outer if has no braces and guards only the inner if. An item that cannot be
        // equipped, or one that is not owned and not free, falls through to price mode.
        if (_canEquip)
            if (AppModel.Instance.PlayerInfo.InventoryItemsIds.Contains(info.Id) || 
    			(info.PriceGem == 0 && info.PriceGold == 0))
            {
                _buyButton.SetActive(false);
                _realButton.SetActive(false);
                // A price label's parent object is the whole price panel, so the panel is hidden,
                // not just the text.
                _priceGold.transform.parent.gameObject.SetActive(false);
                _priceGem.transform.parent.gameObject.SetActive(false);

                _equipButton.SetActive(true);
                // The toggle state mirrors PlayerInfo, so re-running this after a change keeps it
                // in step.
                EquipButton.IsOn = AppModel.Instance.PlayerInfo.IsEquiped(info.Id);
                return;
            }
        _equipButton.SetActive(false);
               
        SetPriceGems(info);
        SetPriceGold(info);
        // Real pricing runs last because, for Money items, it hides both price panels that the two
        // calls before it may have shown.
        SetPriceReal(info);
    }

    private void SetPriceReal(IItemInfo info)
    {
        if(info.Type != ItemType.Money)
        {
            _realButton.SetActive(false);
            return;
        }
        _priceGold.transform.parent.gameObject.SetActive(false);
        _priceGem.transform.parent.gameObject.SetActive(false);
        _realButton.SetActive(true);        
    }

    private void SetPriceGold(IItemInfo info)
    {                            
        // A zero price hides the gold panel, so items priced only in gems show one price.
        if (info.PriceGold == 0)
        {            
            _priceGold.transform.parent.gameObject.SetActive(false);
            return;
        }

        _priceGold.transform.parent.gameObject.SetActive(true);
        _priceGold.SetText(info.PriceGold.ToString());
    }

    private void SetPriceGems(IItemInfo info)
    {        
        if (info.PriceGem == 0)
        {
            _priceGem.transform.parent.gameObject.SetActive(false);
            return;
        }

        _priceGem.transform.parent.gameObject.SetActive(true);
        _priceGem.SetText(info.PriceGem.ToString());
    }

    public void UpdateAdditionalInfo()
    {
        SetAdditionalInfo(ItemInfo);
    }

    private void SetAdditionalInfo(IItemInfo info)
    {        
        // Only result reaches the label. Types other than those listed leave it empty, which
        // clears the text.
        StringBuilder builder = new StringBuilder();
        string result = string.Empty;

        float? value = null;

        switch (info.Type)
        { 
            case ItemType.Bow:
                BowInfo bowInfo = info as BowInfo;
                // The ^C codes switch the text colour before each value and back after it, so the
                // numbers stand out from the labels.
                result = string.Format("damage: ^CFF0000FF{0}-{1}\n^CFFFFFFFFcritical: ^C00FF00FF{2}%",
                    bowInfo.MinDamage, bowInfo.MaxDamage, bowInfo.CriticalDamageChance);
                break;
            case ItemType.Armour:
                ArmourInfo armourInfo = info as ArmourInfo;
                result = string.Format("hd:^C00FF00FF{0}  ^CFFFFFFFFch:^C00FF00FF{1}  ^CFFFFFFFFlg:^C00FF00FF{2}",
                    armourInfo.HeadDefence, armourInfo.BodyDefence, armourInfo.LegsDefence);
                break;
            case ItemType.Potion:
                int potionCount = (info as PowerUpInfo).OwnedCount;
                // The pack sizes shown match the amounts granted on purchase: 3 for potions and 5
                // for arrows. For example, owning 2 potions displays "pack: x3" and "owned: 2".
                result = string.Format("pack: x3\nowned: ^C00FF00FF{0}", potionCount);
                break;
            case ItemType.Arrow:
                int arrowCount = (info as ArrowPackInfo).OwnedCount;
                result = string.Format("pack: x5\nowned: ^C00FF00FF{0}", arrowCount);
                break;
        }
        _additionalInfo.SetText(result.ToString(), value);        
    }

    private void SetBackColor(MoneyType moneyType)
    {
        switch (moneyType)
        {
            case MoneyType.Gold: _nameBack.color = _red; break;
            case MoneyType.Gems: _nameBack.color = _gold; break;
            case MoneyType.Real: _nameBack.color = _purple; break;
        }
    }

    private void CompletePurchase()
    {
        // The item is fetched again by name, and its Value is credited in its own money type.
        var itemInfo = ItemManager.Instance.GetItemByName(ItemInfo.Name);
        var moneyItemInfo = itemInfo as MoneyInfo;
        AppModel.Instance.PlayerInfo.AddMoney(moneyItemInfo.MoneyValueType, moneyItemInfo.Value);
        // Used only on the real-money path, after the store reports success.
        _buyCallback();
    }


    private void OnBuyUsingReal()
    {
        // The item's Id is used as the store product id.
        string productId = ItemManager.Instance.GetItemByName(ItemInfo.Name).Id;
        Debug.Log("product:" + productId);
                 
        // The purchase finishes asynchronously. Nothing is granted until the callback reports
        // success, and a failure only logs the error.
        Prime31.IAP.purchaseConsumableProduct(productId, (bool didSucceed, string error) =>
        {
            Debug.Log("purchasing product " + productId + " result: " + didSucceed);                    
            if (!didSucceed)
            {
                Debug.Log("purchase error: " + error);   
                return;                     
            }

            CompletePurchase();
            AppModel.Instance.ControllersManager.SoundController.PlaySound(Sound.Buy, ArrowType.SimpleArrow);
        });
    }

    private void OnBuyUsingGold()
    {
        IItemInfo item = ItemManager.Instance.GetItemByName(ItemInfo.Name);
        // Replaces the callback given to Initialize, so a shortage reported by RemoveMoney from
        // here on runs the empty NoMoney handler.
        _notEnoughMoneyCallback = NoMoney;
        switch (item.Type)
        {
            case ItemType.Money:
                // Money items are credited directly, without spending any gold.
                MoneyInfo moneyItemInfo = item as MoneyInfo;
                AppModel.Instance.PlayerInfo.AddMoney(moneyItemInfo.MoneyValueType, moneyItemInfo.Value);
                _buyCallback();
                break;
            case ItemType.Bow:
            case ItemType.Armour:
                // On success, the item id joins the inventory, which later lets
                // SetEquipOrBuyButton show equip mode.
                AppModel.Instance.PlayerInfo.RemoveMoney(MoneyType.Gold, (int)item.PriceGold, () =>
                {
                    AppModel.Instance.PlayerInfo.AddToInventory(item.Id);
                    _buyCallback();
                }, _notEnoughMoneyCallback);
                break;
            case ItemType.Arrow:
            case ItemType.Potion:
                AppModel.Instance.PlayerInfo.RemoveMoney(MoneyType.Gold, (int)item.PriceGold, () =>
                {
                    // The check uses the row's own ItemInfo: potions add 3 of their power-up type
                    // and arrow packs add 5 of their arrow type, each with a matching floating
                    // count.
                    if (ItemInfo is PowerUpInfo)
                    {
                        AppModel.Instance.PlayerInfo.AddItemToInventory((ItemInfo as PowerUpInfo).PowerUpType, 3);
                        AddConsumableItemsBuyEffect(3);
                    }
                    if (ItemInfo is ArrowPackInfo)
                    {
                        AppModel.Instance.PlayerInfo.AddItemToInventory((ItemInfo as ArrowPackInfo).ArrowType, 5);
                        AddConsumableItemsBuyEffect(5);
                    }
                    _buyCallback();
                }, _notEnoughMoneyCallback);

                break;
        }
        // Runs after RemoveMoney returns, so the owned counts and equip mode show the new state
        // whenever the success callback has already run.
        UpdateAdditionalInfo();
        SetEquipOrBuyButton(item);
    }

    private void NoMoney()
    {        
    }

    private void AfterBuy(string itemId)
    {
        AppModel.Instance.PlayerInfo.AddToInventory(itemId);
    }

    /// <summary>
    /// Mirrors the gold handler, but charges PriceGem in gems.
    /// </summary>
    private void OnBuyUsingGems()
    {
        IItemInfo item = ItemManager.Instance.GetItemByName(ItemInfo.Name);
        _notEnoughMoneyCallback = NoMoney;
        switch (item.Type)
        {
            case ItemType.Money:
                MoneyInfo moneyItemInfo = item as MoneyInfo;
                AppModel.Instance.PlayerInfo.AddMoney(moneyItemInfo.MoneyValueType, moneyItemInfo.Value);
                _buyCallback();
                break;
            case ItemType.Bow:
            case ItemType.Armour:
                AppModel.Instance.PlayerInfo.RemoveMoney(MoneyType.Gems, (int)item.PriceGem, () =>
                {
                    AppModel.Instance.PlayerInfo.AddToInventory(item.Id);
                    _buyCallback();
                }, _notEnoughMoneyCallback);
                break;
            case ItemType.Arrow:
            case ItemType.Potion:
                AppModel.Instance.PlayerInfo.RemoveMoney(MoneyType.Gems, (int)item.PriceGem, () =>
                {
                    if (ItemInfo is PowerUpInfo)
                    {
                        AppModel.Instance.PlayerInfo.AddItemToInventory((ItemInfo as PowerUpInfo).PowerUpType, 3);
                        AddConsumableItemsBuyEffect(3);
                    }
                    if (ItemInfo is ArrowPackInfo)
                    {
                        AppModel.Instance.PlayerInfo.AddItemToInventory((ItemInfo as ArrowPackInfo).ArrowType, 5);
                        AddConsumableItemsBuyEffect(5);
                    }
                    _buyCallback();
                }, _notEnoughMoneyCallback);

                break;
        }
        UpdateAdditionalInfo();
        SetEquipOrBuyButton(item);
    }

    private void AddConsumableItemsBuyEffect(int countItem = 1)
    {
        // The effect spawns at the icon's x and y with z set to -5, and shows the number of items
        // added.
        var effect = ((GameObject)Instantiate(Resources.Load("BuyConsumableItemPoints"),
                  new Vector3(_icon.transform.position.x, _icon.transform.position.y, -5),
                  Quaternion.identity)).GetComponent<PointsController>();

        effect.Initialize(countItem, null, false, false, 1f, null);
    }

    private void OnEquipedItemChanged()
    {
        // The type is resolved by name, and equipping records the item name under that type.
        var type = ItemManager.Instance.GetItemTypeByName(ItemInfo.Name);
        AppModel.Instance.PlayerInfo.Equip(type, ItemInfo.Name);
        UpdateAdditionalInfo();
        SetEquipOrBuyButton(ItemInfo);

        GameController controller = AppModel.Instance.GameController;
        // In the tutorial, equipping removes one TripleArrow and one Heal_40 from the inventory.
        // It then re-enables the shop menu buttons, restores their colour and resets this row's z
        // to 0.
        if(controller.IsTutor)
        {
            AppModel.Instance.PlayerInfo.RemoveItemFromInventory(ArrowType.TripleArrow);
            AppModel.Instance.PlayerInfo.RemoveItemFromInventory(PowerUp.Heal_40);
            EquipmentController equipmentController = AppModel.Instance.GameController.MenuManager.Shop;
            equipmentController.OnActiveButtonsMenu();
            equipmentController.ReturnColor();
            Vector3 position = transform.localPosition;
            position.z = 0;
            transform.localPosition = position;
            PlayFingerExit();
        }
    }

    private void PlayFingerExit()
    {        
        // Shows tutorial text entry 6, then raises onTutorEquiped, which InventoryController
        // passes on to its own subscribers.
        MenusManager.I.TutorTextController.ShowText(6);        
        OnTutorEquiped();
    }

    public void OnTutorEquiped()
    {
        if (onTutorEquiped == null)
            return;

        onTutorEquiped();
    }

    /// <summary>
    /// Used by the open-items popup to turn a row into a display-only entry.
    /// </summary>
    public void OffBuyButtons()
    {
        _buyButton.SetActive(false);
        _realButton.SetActive(false);
        _equipButton.SetActive(false);
        _priceGem.transform.parent.gameObject.SetActive(false);
    }    
}

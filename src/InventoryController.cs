/*
 * Fills a scrollable shop list with one row per item of a chosen type. Each row is a
 * ShopItemInfoController whose equip toggle is collected and registered with a shared toggle
 * group. The row for the currently equipped item is selected. A purchase that reports a shortage
 * can rebuild the list with Money items. In the tutorial, the first bow row is brought forward and
 * its equip event is passed on through onTutorEquiped.
 */
using UnityEngine;

public class InventoryController : MonoBehaviour
{
    [SerializeField] private tk2dUILayout _item;
    [SerializeField] private tk2dUIScrollableArea _autoScrollableArea;
    [SerializeField] private ShopMoneyUiController _moneyUiController;
    [SerializeField] private tk2dUIToggleButtonGroup _toggleButtonGroup;

    public System.Action onTutorEquiped;
    public tk2dUIToggleButtonGroup ToggleButtonGroup { get { return _toggleButtonGroup; } }

    /// <summary>
    /// Destroys the row objects first, then empties the layout list, so no destroyed entries stay
    /// in the container.
    /// </summary>
    private void Clear()
    {
        foreach (var item in _autoScrollableArea.ContentLayoutContainer.layoutItems)
        {
            Destroy(item.gameObj);
        }
        _autoScrollableArea.ContentLayoutContainer.layoutItems.Clear();        
    }

    public void SetItemList(ItemType type)
    {
        var infos = ItemManager.Instance.GetItemsByType(type);
        Clear();

        // The button array lines up with infos, so index i names the same item in both.
        tk2dUIToggleButton[] buttons = new tk2dUIToggleButton[infos.Count];        

        for (int i = 0; i < infos.Count; i++)
        {
            var item = Instantiate(_item);
            var lItem = new tk2dUILayoutItem { fixedSize = true };

            // Inserting at ItemCount appends, which keeps rows in the order ItemManager returns
            // them.
            _autoScrollableArea.ContentLayoutContainer.AddLayoutAtIndex(item, lItem, _autoScrollableArea.ContentLayoutContainer.ItemCount);
            item.transform.position = new Vector3(item.transform.position.x, _autoScrollableArea.ContentLayoutContainer.transform.position.y, 0);

            var controller = item.GetComponent<ShopItemInfoController>();

            // Only the first bow row is marked for the tutorial. Its localPosition z is moved to
            // -16, and ShopItemInfoController resets it to 0 once the item is equipped.
            if (AppModel.Instance.GameController.IsTutor && i == 0 && type == ItemType.Bow)
            {
                Vector3 vector3 = controller.transform.localPosition;
                vector3.z = -16f;
                controller.transform.localPosition = vector3;
                controller.onTutorEquiped += OnTutorEquiped;
            }
            buttons[i] = controller.EquipButton; 
            // After a successful buy, the row refreshes the shop money labels.
            controller.Initialize(infos[i], _moneyUiController.UpdateLabels, NotEnoughMoneyCallback);            

            if (AppModel.Instance.PlayerInfo.IsEquiped(infos[i].Id))
            {
                // If more than one item reports as equipped, the last one listed wins.
                _toggleButtonGroup.SelectedIndex = i;
            }            

            item.transform.gameObject.SetActive(true);
        }
        _toggleButtonGroup.AddNewToggleButtons(buttons);
    }

    private void OnTutorEquiped()
    {
        // Skipping the call when nothing is subscribed avoids invoking a null delegate.
        if (onTutorEquiped == null)
            return;

        onTutorEquiped();
    }

    private void OnEquipedItemChanged()
    {        
    }

    public void UpdateMoneyUI()
    { 
        _moneyUiController.UpdateLabels();
    }

    private void NotEnoughMoneyCallback()
    {
        // Rebuilds this same list with Money items, so the player lands on items that add
        // currency.
        SetItemList(ItemType.Money);
    }
}

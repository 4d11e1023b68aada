/*
 * Shows a popup announcing a new level, listing the items that unlock at that level. For each
 * ItemType, it takes the first item whose Lvl equals the level. It builds display-only rows with
 * the buy and equip controls switched off and registers their toggles with a group. The popup
 * closes and clears itself on the first mouse-button release or touch end, or through the close
 * handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpenInventaryController : MonoBehaviour
{
    [SerializeField] private tk2dUILayout _item;
    [SerializeField] private tk2dUIScrollableArea _autoScrollableArea;
    [SerializeField] private tk2dUIToggleButtonGroup _toggleButtonGroup;
    [SerializeField] private tk2dTextMesh _text;

    private List<IItemInfo> _infos = new List<IItemInfo>();
    public tk2dUIToggleButtonGroup ToggleButtonGroup { get { return _toggleButtonGroup; } }

    private void OnEnable()
    {        
    }

    private void Clear()
    {
        foreach (var item in _autoScrollableArea.ContentLayoutContainer.layoutItems)
        {
            Destroy(item.gameObj);
        }
        _autoScrollableArea.ContentLayoutContainer.layoutItems.Clear();
        // _infos must be emptied too, because ShowOpenItems appends to it.
        _infos.Clear();
    }

    public void ShowOpenItems(int lvl)
    {
        Clear();
        SetText(lvl);
        foreach (ItemType type in System.Enum.GetValues(typeof(ItemType)))
        {
            var list = ItemManager.Instance.GetItemsByType(type);
            // Find returns the first match or null, so each type adds at most one item.
            IItemInfo openInfo = list.Find(x => { return x.Lvl == lvl; });
            if (openInfo != null)
            {
                _infos.Add(openInfo);
            }
        }
        // Placement depends on the final count, so it runs after all types have been scanned.
        AnchorsItems(_infos.Count);
        tk2dUIToggleButton[] buttons = new tk2dUIToggleButton[_infos.Count];
        for (int i = 0; i < _infos.Count; i++)
        {
            var item = Instantiate(_item);
            var layoutItem = new tk2dUILayoutItem { fixedSize = true };

            _autoScrollableArea.ContentLayoutContainer.AddLayoutAtIndex(item, layoutItem, _autoScrollableArea.ContentLayoutContainer.ItemCount);
            item.transform.position = new Vector3(item.transform.position.x, _autoScrollableArea.ContentLayoutContainer.transform.position.y, 0);

            var controller = item.GetComponent<ShopItemInfoController>();
            
            // The row's z is reset to 0, keeping every row on the same depth plane.
            var localPosition = controller.transform.localPosition;
            localPosition.z = 0;
            controller.transform.localPosition = localPosition;
               
            buttons[i] = controller.EquipButton; 

            // No buy or shortage callbacks are passed, and the buy controls are switched off right
            // after.
            controller.Initialize(_infos[i], null, null);
            controller.OffBuyButtons();

            item.transform.gameObject.SetActive(true);
        }
        _toggleButtonGroup.AddNewToggleButtons(buttons);
    }

    private void AnchorsItems(int count)
    {
        // Shifts the list left by 1.5 units per item. For example, 3 items put the area at x =
        // -4.5, y = -1.7.
        _autoScrollableArea.gameObject.transform.localPosition = new Vector3(-1.5f * count, -1.7f, 0);
    }

    public void SetText(int lvl)
    {
        _text.text = string.Format("Congratulation!\nNew level {0}", lvl);
        // Commit makes the tk2d text mesh rebuild with the new text.
        _text.Commit();
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
        Clear();
    }

    void Update()
    {
        // Any click or tap release anywhere closes the popup. Because this check runs every frame,
        // nothing has to be pressed on it.
        if (Input.GetMouseButtonUp(0) ||
            (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended))
        {
            gameObject.SetActive(false);
            Clear();
        }
    }    
}

/*
 * Runs the equipment and shop screen: category tabs fill the inventory list, and closing returns
 * to the previous menu. In the tutorial it also places a black background in front of or behind
 * the menu. It locks every tab but the second, pulses the text of that tab and of the first
 * inventory item each frame, and shows tutor texts 1, 2 and 7 as the player opens the screen,
 * picks a tab and closes it.
 */
using UnityEngine;

public class EquipmentController : MonoBehaviour
{
    [SerializeField]
	private tk2dUIToggleButtonGroup _buttonsGroup;

    [SerializeField]
    private InventoryController _inventoryController;

    [SerializeField]
    private GameObject _menu;

    [SerializeField]
    private GameObject _btnBack;

    private ItemType _currentCategory;
    private string[] listItemNames = new string[]{ "gems_60" };

    #region Unity methods

    private void OnEnable()
    {
        // -1 leaves no tab highlighted. The list opens on the Money category whatever tab was
        // chosen last time.
        _buttonsGroup.SelectedIndex = -1;
        _currentCategory = ItemType.Money;
        // ChangeTab hides the dropdown menu, and the next line shows it again, so the screen opens
        // with the menu visible.
        ChangeTab();
        _menu.SetActive(true);

		Prime31.IAP.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        if (!AppModel.Instance.GameController.IsTutor)
        {
            return;
        }
        // Brings the black background forward (sorting order 15, z -6.75) so that only elements
        // placed above it stay visible during the tutorial.
        SwitchLevelFront(15, -6.75f);
        OffActiveButtonsMenu();
        AppModel.Instance.GameController.MenuManager.TutorTextController.ShowText(1);
        // Removed first, so reopening the screen keeps a single handler.
        _inventoryController.onTutorEquiped -= OnTutorEquiped;
        _inventoryController.onTutorEquiped += OnTutorEquiped;
    }

    private void Update()
    {
        if (!AppModel.Instance.GameController.IsTutor)
        {
            return;
        }
        ShowTutorScene3();
        ShowTutorScene4();
    }
    #endregion

    #region Private methods

    private void OnTutorEquiped()
    {
        // Puts the back button above the black background (sorting order 3 over 2) and moves it
        // forward on z, so it can be seen and pressed once an item is equipped.
        _btnBack.GetComponent<tk2dSprite>().SortingOrder = 3;
        MenusManager.I.BlackBackground.GetComponent<tk2dBaseSprite>().SortingOrder = 2;
        Vector3 pos = _btnBack.transform.localPosition;
        pos.z = -16f;
        _btnBack.transform.localPosition = pos;
    }

    private void OnClickCategoryMenu()
    {
        _menu.SetActive(!_menu.activeSelf);
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
        MenusManager menuManager = AppModel.Instance.GameController.MenuManager;
        
        // Only MainMenu goes back to the main menu. Every other last scene opens the multiplayer
        // menu.
        switch (menuManager.LastMenuScene)
        {
            case GameMenuScenes.MainMenu:
                menuManager.MainMenu.gameObject.SetActive(true);
                break;
            default:
                menuManager.MultiplayerMenu.gameObject.SetActive(true); 
                break;
        }        

        menuManager.StaticMenu.gameObject.SetActive(true); 

        if (!AppModel.Instance.GameController.IsTutor)
        {
            return;
        }
        MenusManager.I.TutorTextController.ShowText(7);
        MenusManager.I.StaticMenu.FrontAddGemsForTutor();
    }

    private void OnClickTab(tk2dUIItem tk2dUiItem)
    {
        // Tabs are matched by their GameObject name. Any unknown name falls back to the Money
        // category.
        switch (tk2dUiItem.name)
        {
            case "Bow":
                _currentCategory = ItemType.Bow;
                break;
            case "Armour":
                _currentCategory = ItemType.Armour;
                break;
            case "Arrow":
                _currentCategory = ItemType.Arrow;
                break;
            case "Potion":
                _currentCategory = ItemType.Potion;
                break;
            default:
                _currentCategory = ItemType.Money;
                break;
        }
        ChangeTab();
        if (!AppModel.Instance.GameController.IsTutor)
        {
            return;
        }
        // After a tab is picked in the tutorial, the background drops back (sorting order 0, z
        // -15) so that the item list is visible.
        SwitchLevelFront(0, -15f);
        AppModel.Instance.GameController.MenuManager.TutorTextController.ShowText(2);
    }

    private void ChangeTab()
    {
        _inventoryController.SetItemList(_currentCategory);
        _menu.SetActive(false);
    }

    public void ShowTutorScene3()
    {
        // Assumes the group has at least two toggle buttons. Index 1 is the tab left clickable by
        // OffActiveButtonsMenu.
        var tb = _buttonsGroup.ToggleBtns[1].GetComponentInChildren<tk2dTextMesh>();
        if (tb == null)
        {
            return;
        }
        Color a = new Color(0.9822222f, 141 / 255f, 55 / 255f);
        Color b = new Color(0.9822222f, 1f, 55 / 255f);
        // Sin runs from -1 to 1 while Lerp clamps its factor to 0 to 1. The text therefore pulses
        // toward the second colour and rests on the first for half of each period of about 1.26 s.
        tb.color = Color.Lerp(a, b, Mathf.Sin(5 * Time.time));
    }

    public void ShowTutorScene4()
    {
        var tog = _inventoryController.ToggleButtonGroup;
        if (tog.ToggleBtns.Length < 1)
        {
            return;
        }
        var item1 = tog.ToggleBtns[0];
        // Reads the off-state text of the first list item, so the pulse is seen only while that
        // item is not selected.
        var tx = item1.offStateGO.GetComponent<tk2dTextMesh>();
        if (tx == null)
        {
            return;
        }
        Color a = new Color(0.9822222f, 141 / 255f, 55 / 255f);
        Color b = new Color(0.9822222f, 1f, 55 / 255f);
        tx.color = Color.Lerp(a, b, Mathf.Sin(5 * Time.time));
    }

    public void ReturnColor()
    {
        var tb = _buttonsGroup.ToggleBtns[1].GetComponentInChildren<tk2dTextMesh>();
        if (tb == null)
        {            
            return;
        }
        // Resets the tab text to the first colour used by the pulse.
        Color c = new Color(0.9822222f, 141 / 255f, 55 / 255f);
        tb.color = c;
        
    }

    private void SwitchLevelFront(int sortingOrder, float posZ)
    {
        var blackBackground = AppModel.Instance.GameController.MenuManager.BlackBackground;
        var pos = blackBackground.transform.localPosition;
        pos.z = posZ;
        blackBackground.transform.localPosition = pos;
        
        var tiledSprite = blackBackground.GetComponent<tk2dTiledSprite>();
        tiledSprite.SortingOrder = sortingOrder;
    }

    private void OffActiveButtonsMenu()
    {
        foreach (var toggleBtn in _buttonsGroup.ToggleBtns)
        {
            var boxCollider = toggleBtn.GetComponent<BoxCollider>();
            // Disables the colliders of every button except index 1. Buttons without a BoxCollider
            // are skipped.
            if ((boxCollider != null) && (toggleBtn != _buttonsGroup.ToggleBtns[1]))
            {
                boxCollider.enabled = false;
            }

        }
    }

    public void OnActiveButtonsMenu()
    {
        foreach (var toggleBtn in _buttonsGroup.ToggleBtns)
        {
            var boxCollider = toggleBtn.GetComponent<BoxCollider>();
            // Unlike OffActiveButtonsMenu, this has no null check, so every toggle button must
            // carry a BoxCollider.
            boxCollider.enabled = true;
        }
    }

    public void UpdateMoneyUI()
    {
        _inventoryController.UpdateMoneyUI();
    }
    #endregion
	
}

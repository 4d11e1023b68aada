using UnityEngine;

/// <summary>
/// An arena category button of the multiplayer menu.
/// </summary>
public class CategoryUiController : MonoBehaviour
{
    [SerializeField] private GameObject _lock;

    private bool _isOpen;
    private Category _category;

    public void Initialize(bool isOpen, Category category)
    {
        _isOpen = isOpen;
        _category = category;

        _lock.SetActive(!isOpen);
    }

    /// <summary>
    /// Starts the online search in this category's arena, as the main menu's tournament button does.
    /// MultiplayerMenuController hides its menus first, so a locked category shows them again.
    /// </summary>
    public void OnClick()
    {
        if (!_isOpen)
        {
            AppModel.Instance.GameController.MenuManager.MultiplayerMenu.gameObject.SetActive(true);
            AppModel.Instance.GameController.MenuManager.StaticMenu.gameObject.SetActive(true);
            return;
        }

        // The arena keys of progress.xml run from "1" for Low up to "4" for Elit.
        AppModel.Instance.GameController.CurrentCategory = (int)_category + 1;

        GameObject obj = Instantiate(Resources.Load("Multiplayer") as GameObject);
        AppModel.Instance.MultiplayerController = obj.GetComponent<MultiplayerController>();
        AppModel.Instance.ConnectionController = obj.GetComponent<ConnectionController>();
        AppModel.Instance.ConnectionController.Initialize();
    }
}

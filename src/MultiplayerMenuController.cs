/*
 * Runs the category-choice menu. When enabled, it unlocks category panels by the player's level
 * and records this menu as the last one shown. Its click handlers either return to the main menu,
 * open the equipment screen, or start the clicked category once energy is confirmed. A shared flag
 * makes every handler ignore clicks while it is set.
 */
using UnityEngine;

public class MultiplayerMenuController : MonoBehaviour
{
  #region Fields

  [SerializeField]
  private CategoryUiController _lowCategory;

  [SerializeField]
  private CategoryUiController _yourCategory;

  [SerializeField]
  private CategoryUiController _highCategory;

  [SerializeField]
  private CategoryUiController _elitCategory;

  [SerializeField]
  private FoodUiController _foodUiController;

  [SerializeField]
  private GameObject _equipment;

  /// <summary>
  /// Category index from the player's level; each panel past Low unlocks once this exceeds its
  /// threshold, so 2 opens Your and High but not Elit.
  /// </summary>
  private int _playerCategory;
  /// <summary>
  /// Set only inside OnClickCategory and cleared on each of its exits.
  /// </summary>
  private bool _isClickedCategory;

  #endregion

  #region Monobihaviour

  private void OnEnable()
  {
    _playerCategory = PlayerLvlHelper.GetPlayerCategory(AppModel.Instance.PlayerInfo.Lvl);
    _lowCategory.Initialize(true, Category.Low);
    _yourCategory.Initialize(_playerCategory > 0, Category.Your);
    _highCategory.Initialize(_playerCategory > 1, Category.High);
    _elitCategory.Initialize(_playerCategory > 2, Category.Elit);

    AppModel.Instance.GameController.MenuManager.LastMenuScene = GameMenuScenes.ChoiseCategory;
  }

  private void OnClickClose()
  {
    if (_isClickedCategory)
    {
      return;
    }
    gameObject.SetActive(false);
    AppModel.Instance.GameController.MenuManager.MainMenu.gameObject.SetActive(true);
    AppModel.Instance.GameController.MenuManager.StaticMenu.gameObject.SetActive(true);
    _isClickedCategory = false;
  }

  private void OnClickShop()
  {
    if (_isClickedCategory)
    {
      return;
    }
    _equipment.SetActive(true);
    gameObject.SetActive(false);
    AppModel.Instance.GameController.MenuManager.StaticMenu.gameObject.SetActive(false);
    _isClickedCategory = false;
  }

  private void OnClickCategory(tk2dUIItem item)
  {
    if (_isClickedCategory)
    {
      return;
    }

    _isClickedCategory = true;
    // With no energy, only the energy popup opens, this menu stays visible, and the flag is
    // cleared so the click can be retried.
    if (PlayerEnergyManager.EnergyCount == 0)
    {
      AppModel.Instance.GameController.MenuManager.StaticMenu.EnergyPopup.SetActive(true);
      _isClickedCategory = false;
      return;
    }

    gameObject.SetActive(false);
    AppModel.Instance.GameController.MenuManager.StaticMenu.gameObject.SetActive(false);
    // Runs after this menu and the static menu are hidden; the clicked item must carry a
    // CategoryUiController.
    item.GetComponent<CategoryUiController>().OnClick();
    _isClickedCategory = false;
  }


  #endregion
}

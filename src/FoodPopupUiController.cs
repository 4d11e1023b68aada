/*
 * Shows a food popup whose buy section and message depend on whether PlayerEnergyManager reports
 * energy as full, and lets the player trade gems for meat. OnClickBuy hands RemoveMoney two
 * callbacks: the first grants meat and refreshes the stats, money and meat displays, while the
 * second closes the popup, leaves any multiplayer room and opens the shop. The menus manager is
 * looked up in OnEnable, so the second callback needs the popup to have been enabled first.
 */
using System.Collections.Generic;
using UnityEngine;

public class FoodPopupUiController : MonoBehaviour
{
    [SerializeField] private FoodUiController _uiController;
    [SerializeField] private GameObject _buyInfo;
    [SerializeField] private ShadowTextController _text;
    [SerializeField] private PlayerStatsController _playerStatsController;
    [SerializeField] private List<PlayerMoneyUiControl> _moneyUiControls;
    

    private MenusManager _menusManager;
    
    private void OnEnable()
    {
        // The buy option is hidden when energy is full, and the text below picks the matching
        // message.
        _buyInfo.SetActive(!PlayerEnergyManager.IsEnergyFull);
        _text.SetText(PlayerEnergyManager.IsEnergyFull ? "\n\nMeat reserves\nare full" : "Not enough food!\n Buy it or wait");
        _menusManager = FindObjectOfType<MenusManager>();
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    private void OnClickBuy()
    {
        // Spends 5 gems for 10 meat.
        AppModel.Instance.PlayerInfo.RemoveMoney(MoneyType.Gems, 5,
            delegate
            {
                _uiController.ChangeMeat(10);
                if (_playerStatsController!=null)
                    _playerStatsController.UpdateMoney();
                // The money displays list may be left unset, so it is null-checked like the stats
                // controller.
                if (_moneyUiControls !=null)
                    foreach (var moneyUiControl in _moneyUiControls)
                    {
                        moneyUiControl.UpdateValue();
                    }

                _uiController.UpdateMeat();
            }, delegate
            {
                OnClickClose();
                if (AppModel.Instance.MultiplayerController != null)
                    AppModel.Instance.ConnectionController.LeaveRoom();
                // The main and multiplayer menus are hidden before the shop is shown.
                _menusManager.MainMenu.gameObject.SetActive(false);
                _menusManager.MultiplayerMenu.gameObject.SetActive(false);
                _menusManager.Shop.gameObject.SetActive(true);
            });
    }
}

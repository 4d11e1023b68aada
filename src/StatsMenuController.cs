/*
 * A stats menu that wraps the player HUD and energy popup. It creates the player-params popup on
 * first click and toggles it afterwards, destroying it when the menu is disabled. It opens the
 * shop while hiding the other menus. Tutorial helpers move the black background, shop button and
 * add-gems button to set z depths.
 */
using UnityEngine;

public class StatsMenuController : MonoBehaviour
{
	[SerializeField] private PlayerStatsController _playerStats;
	[SerializeField] private GameObject _energyPopup;
	[SerializeField] private GameObject _playerParamsPopup;
    [SerializeField] private GameObject _shopButton;
	[SerializeField] private UpEffect _upEffect;
    [SerializeField] private GameObject _btnAddGems;

	private GameObject _activeEnergyPopup;
	private GameObject _playerPopup;

	public GameObject EnergyPopup
	{
		get
		{
			return _energyPopup;
		}
	}

	public PlayerStatsController HUDPlayerStats
	{
		get
		{
			return _playerStats;
		}
	}

	/// <summary>
	/// Reads activeSelf on the instantiated popup, so it is valid only after OnClickPlayer has
	/// created one.
	/// </summary>
	private bool _isPlayerPopupOpened
	{
		get
		{
			return _playerPopup.activeSelf;
		}
	}

    /// <summary>
    /// Null or empty names are returned unchanged. Names longer than 14 characters are cut to 14
    /// characters plus "...". For example, a 20-character name becomes 17 characters, and a name of
    /// exactly 14 stays as is.
    /// </summary>
    public static string SimpleName(string fullName)
    {
        string simpleName = fullName;

        if(string.IsNullOrEmpty(fullName))
        {
            return simpleName;
        }

        if(fullName.Length > 14)
        {
            simpleName = fullName.Substring(0, 14) + "...";
        }

        return simpleName;
    }

    private void OnEnable()
    {
        HUDPlayerStats.RefreshIcon();
    }

	private void OnDisable()
	{
		// Destroying the popup makes the next OnClickPlayer create a fresh one from the prefab.
		Destroy (_playerPopup);
	}

	private void OnClickAddMeat()
	{
		_energyPopup.SetActive (true);
	}

	private void OnClickPlayer()
	{
		// The first click creates the popup and sets it to the active state it was instantiated
		// with, which comes from the prefab. Later clicks toggle it.
		if (_playerPopup == null)
		{
			_playerPopup = Instantiate(_playerParamsPopup);
			_playerPopup.SetActive(_isPlayerPopupOpened);
		}
		else
			_playerPopup.SetActive (!_isPlayerPopupOpened);
	}

    private void OnClickShop()
    {
        // Opening the shop hides the main and multiplayer menus as well as this stats menu.
        AppModel.Instance.GameController.MenuManager.Shop.gameObject.SetActive(true);
        AppModel.Instance.GameController.MenuManager.MainMenu.gameObject.SetActive(false);
        AppModel.Instance.GameController.MenuManager.MultiplayerMenu.gameObject.SetActive(false);
        this.gameObject.SetActive(false); 
    }
    private void ShowTutorScene3()
    {
        var background = AppModel.Instance.GameController.MenuManager.BlackBackground;
        var pos = background.transform.localPosition;
        // These tutorial helpers set only z to fixed depths: the background at -6.75, the shop
        // button at -6 and the gems button at -16. These depths order the three against each
        // other.
        pos.z = -6.75f;
        background.transform.localPosition = pos;        
    }

    public void FrontShopButtonForTutorial()
    {
        var pos = _shopButton.transform.localPosition;
        pos.z = -6f;
        _shopButton.transform.localPosition = pos;        
    }

	public void FrontAddGemsForTutor()
	{
		var pos = _btnAddGems.transform.localPosition;
		pos.z = -16f;
		_btnAddGems.transform.localPosition = pos;

		var sprites = _btnAddGems.GetComponentsInChildren<tk2dBaseSprite>();
		foreach (var sprite in sprites)
		{
			// Every child sprite of the gems button is given ordering 3, along with the z change.
			sprite.SortingOrder = 3;
		}
	}
}

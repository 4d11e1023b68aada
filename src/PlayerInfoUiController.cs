/*
 * Passes player panel requests on to its serialized health and name controllers, and shows or
 * hides the whole panel by switching its GameObject on or off.
 */
using UnityEngine;

public class PlayerInfoUiController : MonoBehaviour
{
    #region Fields
    [SerializeField] private HpController _hpController;
    [SerializeField] private PlayerNameController _nameController;
    #endregion

    #region Public Methods
    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public void ShowPlayerName(bool show, string playerName = null)
    {
        // The name is set before visibility even when hiding, so a call without a name hands null
        // to the name controller.
        _nameController.SetPlayerName(playerName);
        _nameController.ShowName(show);
    }

    public void ChangeHpView(float value)
    {
        _hpController.SetHp(value);
    }

    public void Reset()
    {
        _hpController.SetHp(1);
    }
    #endregion
}

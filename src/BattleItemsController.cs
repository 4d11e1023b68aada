/*
 * Shows the one power-up the player has equipped as a battle item and blocks it once used. Each
 * enable picks the icon sprite from PlayerInfo.PowerUp and clears the block overlay; OnClickItem
 * calls the player's UsedItem, shows the block, then raises onClickPotion. BlockPotionSpel lets
 * other code show or hide the block directly.
 */
using System;
using UnityEngine;

public class BattleItemsController : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite _icon;

    [SerializeField]
    private GameObject _block;

    public Action onClickPotion;

    /// <summary>
    /// Runs on every enable, so the icon and the cleared block are refreshed each time the object
    /// is shown, for example after the equipped power-up changed.
    /// </summary>
    private void OnEnable()
    {
        // The icon is re-activated first because the None case below hides it; without this it
        // would stay hidden after being shown once with no power-up.
        _icon.gameObject.SetActive(true);
        _block.SetActive(false);
        switch (AppModel.Instance.PlayerInfo.PowerUp)
        {
            case PowerUp.Heal_40:
                _icon.SetSprite("health40");
                break;
            case PowerUp.Heal_80:
                _icon.SetSprite("health80");
                break;
            case PowerUp.Heal_120:
                _icon.SetSprite("health120");
                break;
            case PowerUp.Heal_160:
                _icon.SetSprite("health160");
                break;
            case PowerUp.Lightning_30:
                _icon.SetSprite("damage30");
                break;
            case PowerUp.Lightning_60:
                _icon.SetSprite("damage60");
                break;
            case PowerUp.Lightning_90:
                _icon.SetSprite("damage90");
                break;
            case PowerUp.Lightning_120:
                _icon.SetSprite("damage120");
                break;
            case PowerUp.Shield:
                _icon.SetSprite("stuff_shield");
                break;
            case PowerUp.AmplifierDamage:
                _icon.SetSprite("stuff_double_power");
                break;
            case PowerUp.None:
                _icon.gameObject.SetActive(false);
                break;
            // Any PowerUp value not listed above gets a generic sprite.
            default:
                _icon.SetSprite("stuff_default");
                break;
        }
    }

    private void OnClickItem()
    {
        AppModel.Instance.GameController.Player.UsedItem();
        _block.SetActive(true);

        // onClickPotion is optional; the item is still used and blocked when nothing has
        // subscribed.
        if (onClickPotion == null)
        {
            return;
        }

        onClickPotion();
    }

    public void BlockPotionSpel(bool valueActive)
    {
        _block.SetActive(valueActive);
    }
}

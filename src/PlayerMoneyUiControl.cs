/*
 * Shows the player's gold or gems, chosen by the serialized money type, in a text mesh. The value
 * is refreshed on enable and whenever UpdateValue is called. Any other money type leaves the text
 * as it is.
 */
using UnityEngine;

public class PlayerMoneyUiControl : MonoBehaviour
{
    [SerializeField] private tk2dTextMesh _value;
    [SerializeField] private MoneyType _moneyType;

    void OnEnable()
    {
        UpdateValue();
    }

    public void UpdateValue()
    {
        switch (_moneyType)
        {
            case MoneyType.Gold:
                _value.text = AppModel.Instance.PlayerInfo.Gold.ToString();
                break;
            case MoneyType.Gems:
                _value.text = AppModel.Instance.PlayerInfo.Gems.ToString();
                break;
        }
    }


}

/*
 * Shows the player's gold and gems from AppModel on two text meshes, refreshed on each enable and
 * on every UpdateLabels call.
 */
using UnityEngine;

public class ShopMoneyUiController : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh _gold;

    [SerializeField]
    private tk2dTextMesh _gems;

    private void OnEnable()
    {
        UpdateLabels();
    }    

    public void UpdateLabels()
    {
        _gold.text = AppModel.Instance.PlayerInfo.Gold.ToString();
        _gems.text = AppModel.Instance.PlayerInfo.Gems.ToString();
    }
}

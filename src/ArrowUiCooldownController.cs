using UnityEngine;

/// <summary>
/// On each arrow button, next to its tk2dUIItem: the arrow type the button picks and the turns
/// left before that type can be shot again (label and lock hidden at 0).
/// </summary>
public class ArrowUiCooldownController : MonoBehaviour
{
    [SerializeField]
    private ArrowType _arrowType;

    [SerializeField]
    private tk2dTextMesh _cooldownLabel;

    [SerializeField]
    private GameObject _lock;

    public ArrowType ArrowType
    {
        get { return _arrowType; }
    }

    public void UpdateUi(int cooldown)
    {
        var isLocked = cooldown > 0;

        _cooldownLabel.text = cooldown.ToString();
        _cooldownLabel.gameObject.SetActive(isLocked);
        _lock.SetActive(isLocked);
    }
}

using UnityEngine;

/// <summary>
/// Aim indicator, found with FindObjectOfType, so its own object stays active and only the visual
/// is shown or hidden. While the player drags, a pointer stands at the touch start, turned the way
/// the arrow will fly (opposite to the drag) and stretched with the power, and the power is shown
/// as a number.
/// </summary>
public class ArrowUiAiming : MonoBehaviour
{
    [SerializeField]
    private GameObject _visual;

    [SerializeField]
    private Transform _pointer;

    [SerializeField]
    private tk2dTextMesh _powerLabel;

    /// <summary>
    /// Positions are screen points, as Input.mousePosition gives them; power is 0..MaxPower.
    /// </summary>
    public void DrawArrow(Vector3 startPosition, Vector3 currentPosition, float power)
    {
        Show(true);

        var camera = AppModel.Instance.ControllersManager.CameraController.GetComponent<Camera>();
        var start = camera.ScreenToWorldPoint(startPosition);
        _pointer.position = new Vector3(start.x, start.y, _pointer.position.z);

        // The bow aims along start - current (see ArrowsAttackController.Aiming).
        var direction = new Vector3(startPosition.x - currentPosition.x, startPosition.y - currentPosition.y, 0);
        if (direction.x != 0 || direction.y != 0)
        {
            _pointer.right = direction.normalized;
        }
        _pointer.localScale = new Vector3(power / GameConstants.MaxPower, 1, 1);

        _powerLabel.text = ((int)power).ToString();
    }

    public void Show(bool show)
    {
        _visual.SetActive(show);
    }
}

/*
 * Keeps the attack-area object active only while the player's x position is outside the camera
 * view, as IsNotBeyondCamera reports. The check runs each frame once _initialized is set.
 */
using UnityEngine;

#pragma warning disable 0649

public class AttackAreaController : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private GameObject _attackArea;
    #endregion

    #region Private fields

    private bool _initialized;

    #endregion

    #region Unity context

    private void Update()
    {
        if (!_initialized)
        {
            return;
        }

        // The second check below uses the same camera test, so it doesn't undo a switch-off made
        // in the same frame.
        if (_attackArea.activeSelf)
        {
            if (AppModel.Instance.ControllersManager.CameraController.IsNotBeyondCamera(new Vector3(AppModel.Instance.GameController.Player.transform.position.x, 0, 0), true))
            {
                _attackArea.SetActive(false);
            }
        }
        

        if (!_attackArea.activeSelf)
        {
            if (!AppModel.Instance.ControllersManager.CameraController.IsNotBeyondCamera(new Vector3(AppModel.Instance.GameController.Player.transform.position.x, 0, 0), true))
            {
                _attackArea.SetActive(true);
            }
        }
    }

    #endregion
}

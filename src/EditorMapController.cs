/*
 * Lets a map editor pan its camera with the right mouse button and drag objects with the left.
 * SelectedObject records what was dragged last. Update handles input only while the pointer is
 * inside the camera's viewport, then runs panning before object moving each frame. The drag state
 * lives in the private fields between the press, hold and release frames.
 */
using UnityEngine;

public class EditorMapController : MonoBehaviour
{
    /// <summary>
    /// Multiplies the per-frame pixel delta of a right-button drag into camera movement.
    /// </summary>
    private const float SpeedFactor = 7f;

    [SerializeField]
    private Camera _mapCamera;

    private Vector3 _startCameraMovePosition;
    private Vector3 _startMouseMovePosition;
    private Vector3 _startObjPosition;
    private GameObject _gameObjToMove;

    #region Public fields

    public GameObject SelectedObject { get; private set; }

    #endregion

    #region Unity methods

    private void OnClickZoomPlus()
    {
        // With whole-number sizes this stops zooming in at 1 and keeps orthographicSize positive.
        if (_mapCamera.orthographicSize > 1)
        {
            _mapCamera.orthographicSize--;
        }
    }

    private void OnClickZoomMinus()
    {
        _mapCamera.orthographicSize++;
    }

    private void ProcessCameraMoving()
    {
        if (Input.GetMouseButtonDown(1))
        {
            _startCameraMovePosition = Input.mousePosition;
        }

        if (Input.GetMouseButton(1))
        {
            // The camera moves opposite to the mouse, so the map follows the drag. For example,
            // moving 10 px right at deltaTime 0.02 moves the camera 10·0.02·7 = 1.4 units left.
            _mapCamera.transform.Translate((_startCameraMovePosition.x - Input.mousePosition.x) * Time.deltaTime * SpeedFactor,
                (_startCameraMovePosition.y - Input.mousePosition.y) * Time.deltaTime * SpeedFactor, 0);
            // The reference point is reset every frame, so each step uses only this frame's mouse
            // delta.
            _startCameraMovePosition = Input.mousePosition;
        }
    }

    private void ProcessObjMoving()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // A release outside the viewport is not seen, so a press starts from no target.
            _gameObjToMove = null;
            Ray ray = _mapCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(ray, out hit))
            {
                // A hit on a "Player"-tagged collider moves the root that its ParentHolder names.
                // Any other hit moves the collider's direct parent.
                if (hit.transform.gameObject.tag == "Player")
                {
                    _gameObjToMove = hit.transform.GetComponent<ParentHolder>().GlobalParent;
                }
                else
                {
                    _gameObjToMove = hit.transform.parent.gameObject;
                }
                _startObjPosition = _gameObjToMove.transform.position;
            }

            // Recorded even when nothing was hit. In that case the hold branch stays idle because
            // _gameObjToMove is null.
            _startMouseMovePosition = Input.mousePosition;
        }

        if (Input.GetMouseButton(0) && _gameObjToMove != null)
        {
            // Offsets are measured in world space from the press point, not frame to frame, so the
            // object keeps its position relative to the cursor for the whole drag.
            Vector3 startTouchPoint = _mapCamera.ScreenToWorldPoint(_startMouseMovePosition);
            Vector3 currentTouchPoint = _mapCamera.ScreenToWorldPoint(Input.mousePosition);
            float xOffset = currentTouchPoint.x - startTouchPoint.x;
            float yOffset = currentTouchPoint.y - startTouchPoint.y;

            // The moved object's z is always forced to 0.
            _gameObjToMove.transform.position = new Vector3(_startObjPosition.x + xOffset,
                _startObjPosition.y + yOffset, 0);
        }

        if (Input.GetMouseButtonUp(0))
        {
            // A release after a click on empty space stores null, which clears the selection.
            SelectedObject = _gameObjToMove;
            _gameObjToMove = null;
        }
    }

    private void Update()
    {
        Vector3 viewportPoint = _mapCamera.ScreenToViewportPoint(Input.mousePosition);

        // Outside the 0 to 1 viewport range no press, hold or release is processed for either
        // button.
        if ((viewportPoint.x < 0.0) || (viewportPoint.x > 1.0) ||
            (viewportPoint.y < 0.0) || (viewportPoint.y > 1.0))
        {
            return;
        }

        ProcessCameraMoving();
        ProcessObjMoving();
    }
    #endregion
}

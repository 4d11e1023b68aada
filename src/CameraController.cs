using System;
using UnityEngine;

/// <summary>
/// Battle camera, with a Camera on the same GameObject. It pans along x between the player's side
/// (the player always stands on the left, the level is mirrored for it) and the opponent's side,
/// keeps its y and z, stays inside the level's bounds, and drifts the background clouds with the
/// wind.
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Seconds a pan takes at speed 1.
    /// </summary>
    private const float MoveTime = 1f;

    /// <summary>
    /// Units per second the front clouds drift for each unit of wind.
    /// </summary>
    private const float CloudsSpeedPerWind = 0.3f;

    [SerializeField]
    private Transform[] _clouds;

    [SerializeField]
    private Transform[] _backClouds;

    /// <summary>
    /// Clouds wrap around inside this width, centred on their parent's origin.
    /// </summary>
    [SerializeField]
    private float _cloudsAreaWidth = 60f;

    private Camera _camera;

    private float _leftX;
    private float _rightX;

    private float _fromX;
    private float _targetX;
    private float _waitTime;
    private float _moveTime;
    private float _moveDuration;
    private Action _onComplete;

    private float _cloudsSpeed;

    /// <summary>
    /// True while a move waits for its start or pans.
    /// </summary>
    public bool IsMoving { get; private set; }

    private void Awake()
    {
        _camera = GetComponent<Camera>();
        _leftX = transform.position.x;
        _rightX = transform.position.x;
    }

    /// <summary>
    /// Battle start: the camera stands on the player's side.
    /// </summary>
    public void Initialize()
    {
        Reset();
        UpdateLvlBounds();
        SetX(_leftX);
    }

    /// <summary>
    /// Works out both camera positions for the level just built: the player's side shows the
    /// player CameraOffset left of the centre, the opponent's side the opponent (or the man with the
    /// apple) CameraOffset right of it, both kept inside the level's MinX..MaxX.
    /// </summary>
    public void UpdateLvlBounds()
    {
        var gameController = AppModel.Instance.GameController;
        _leftX = ClampToLevel(gameController.Player.transform.position.x + GameConstants.CameraOffset);
        _rightX = ClampToLevel(gameController.Opponent.transform.position.x - GameConstants.CameraOffset);
    }

    /// <summary>
    /// Stops any move where it is; its onComplete is dropped.
    /// </summary>
    public void Reset()
    {
        IsMoving = false;
        _waitTime = 0;
        _onComplete = null;
    }

    public void MoveToLeftPosition(float waitTime = 0, Action onComplete = null, float speed = 1)
    {
        StartMove(_leftX, waitTime, onComplete, speed);
    }

    public void MoveToRightPosition(float waitTime = 0, Action onComplete = null, float speed = 1)
    {
        StartMove(_rightX, waitTime, onComplete, speed);
    }

    public bool IsNotBeyondCamera(Vector3 position, bool onlyX)
    {
        var viewportPosition = _camera.ScreenToViewportPoint(_camera.WorldToScreenPoint(position));
        var insideX = viewportPosition.x >= 0 && viewportPosition.x <= 1;

        if (onlyX)
        {
            return insideX;
        }
        return insideX && viewportPosition.y >= 0 && viewportPosition.y <= 1;
    }

    /// <summary>
    /// ArrowsAttackController passes -0.001 * wind; WindCloudsSpeedFactor turns it back into the
    /// wind, and the clouds drift the way the wind pushes the arrows (right for a positive wind).
    /// </summary>
    public void SetCloudsSpeed(float speed)
    {
        _cloudsSpeed = speed;
    }

    public void ShowClouds(bool show)
    {
        SetActive(_clouds, show);
        SetActive(_backClouds, show);
    }

    /// <summary>
    /// A new move replaces the one in progress, whose onComplete is dropped.
    /// </summary>
    private void StartMove(float targetX, float waitTime, Action onComplete, float speed)
    {
        _fromX = transform.position.x;
        _targetX = targetX;
        _waitTime = waitTime;
        _moveTime = 0;
        // Already there: the move ends right after the wait.
        _moveDuration = Mathf.Abs(targetX - _fromX) > 0.01f ? MoveTime / speed : 0;
        _onComplete = onComplete;
        IsMoving = true;
    }

    private void Update()
    {
        MoveClouds();

        if (!IsMoving)
        {
            return;
        }

        if (_waitTime > 0)
        {
            _waitTime -= Time.deltaTime;
            return;
        }

        _moveTime += Time.deltaTime;
        var progress = _moveDuration > 0 ? Mathf.Clamp01(_moveTime / _moveDuration) : 1;
        SetX(Mathf.Lerp(_fromX, _targetX, progress));

        if (progress < 1)
        {
            return;
        }

        // Cleared before the call, since onComplete may start the next move.
        IsMoving = false;
        var onComplete = _onComplete;
        _onComplete = null;
        if (onComplete != null)
        {
            onComplete();
        }
    }

    /// <summary>
    /// Keeps the view inside the level; a level narrower than the view is shown centred.
    /// </summary>
    private float ClampToLevel(float x)
    {
        var level = AppModel.Instance.ControllersManager.LevelGeneratorController;
        // Orthographic camera: the screen's left edge lies halfWidth left of the camera.
        var halfWidth = transform.position.x - _camera.ScreenToWorldPoint(new Vector3(0, 0, 0)).x;

        if (level.MaxX - level.MinX <= 2 * halfWidth)
        {
            return (level.MinX + level.MaxX) / 2;
        }
        return Mathf.Clamp(x, level.MinX + halfWidth, level.MaxX - halfWidth);
    }

    private void SetX(float x)
    {
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Back clouds are farther away and drift BackCloudsSpeedFactor times slower.
    /// </summary>
    private void MoveClouds()
    {
        var speed = _cloudsSpeed * GameConstants.WindCloudsSpeedFactor * CloudsSpeedPerWind;
        MoveClouds(_clouds, speed);
        MoveClouds(_backClouds, speed / GameConstants.BackCloudsSpeedFactor);
    }

    private void MoveClouds(Transform[] clouds, float speed)
    {
        var halfWidth = _cloudsAreaWidth / 2;
        foreach (var cloud in clouds)
        {
            var position = cloud.localPosition;
            position.x += speed * Time.deltaTime;
            if (position.x > halfWidth)
            {
                position.x -= _cloudsAreaWidth;
            }
            else if (position.x < -halfWidth)
            {
                position.x += _cloudsAreaWidth;
            }
            cloud.localPosition = position;
        }
    }

    private static void SetActive(Transform[] clouds, bool active)
    {
        foreach (var cloud in clouds)
        {
            cloud.gameObject.SetActive(active);
        }
    }
}

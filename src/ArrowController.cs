using UnityEngine;

/// <summary>
/// One arrow on the "Arrow" prefab. Initialize launches it from where it stands; it then flies on
/// the ballistic path ArrowTrail draws (gravity down, wind as a constant horizontal acceleration),
/// turned along its velocity, until it hits the apple, the target character or an obstacle, or
/// leaves the level. A triple arrow adds two more arrows at launch.
/// </summary>
public class ArrowController : MonoBehaviour
{
    /// <summary>
    /// The two extra arrows of a triple arrow fly this much above and below the main one (4°).
    /// </summary>
    private const float TripleArrowSpread = 4f * Mathf.PI / 180f;

    /// <summary>
    /// Longest move between two contact tests, so a fast arrow or a long frame cannot pass
    /// through a thin collider.
    /// </summary>
    private const float MaxStepDistance = 0.25f;

    [SerializeField]
    private Collider _arrowCollider;

    private GameSide _side;
    private bool _isAdditionalArrow;
    private Vector3 _startPosition;
    private Vector2 _startSpeed;
    private float _launchTime;
    private float _flightTime;
    private float _zTrailPos;
    private ArrowTrail _arrowTrail;
    private Apple _apple;

    public Collider ArrowCollider
    {
        get { return _arrowCollider; }
    }

    /// <summary>
    /// Null until the arrow is shot.
    /// </summary>
    public ArrowInfo ArrowInfo { get; private set; }

    public bool IsArrowFly { get; private set; }

    /// <summary>
    /// Set when the arrow hit a character, so the camera stays on it for a while.
    /// </summary>
    public bool HoldCameraForTime { get; private set; }

    public bool IsHitMan { get; private set; }

    /// <summary>
    /// What the arrow is stuck in: a body part, the apple, or null.
    /// </summary>
    public Transform CurrentParent
    {
        get { return transform.parent; }
    }

    /// <summary>
    /// Depth of the trail points; the arrow itself flies at z 0.
    /// </summary>
    public float ZTrailPos
    {
        set { _zTrailPos = value; }
    }

    /// <summary>
    /// GameSide.Right is the player's arrow, flying right toward the opponent (or the man with the
    /// apple); GameSide.Left is the opponent's, flying left toward the player.
    /// </summary>
    private bool IsPlayerArrow
    {
        get { return _side == GameSide.Right; }
    }

    public void Initialize(ArrowInfo arrowInfo, GameSide side, bool isAdditionalArrow)
    {
        ArrowInfo = arrowInfo;
        _side = side;
        _isAdditionalArrow = isAdditionalArrow;

        // Angle is the elevation in radians; e.g. power 30 at 0.5 rad gives (26.3, 14.4) to the right.
        var direction = IsPlayerArrow ? 1 : -1;
        _startPosition = transform.position;
        _startSpeed = new Vector2(direction * arrowInfo.Power * Mathf.Cos(arrowInfo.Angle),
            arrowInfo.Power * Mathf.Sin(arrowInfo.Angle));
        _launchTime = Time.time;
        _flightTime = 0;

        IsArrowFly = true;
        IsHitMan = false;
        HoldCameraForTime = false;

        if (AppModel.Instance.GameController.GameType == LevelType.HitTheApple)
        {
            _apple = FindObjectOfType<Apple>();
        }

        // Only the player's main arrow leaves a trail.
        if (IsPlayerArrow && !isAdditionalArrow)
        {
            _arrowTrail = FindObjectOfType<ArrowTrail>();
            if (_arrowTrail != null)
            {
                _arrowTrail.Initialize(_startPosition, _startSpeed, _zTrailPos, GameConstants.GRAVITATION, arrowInfo.Wind);
            }
        }

        MoveTo(0);
        AddShotToStatistic();

        if (!isAdditionalArrow && arrowInfo.ArrowType == ArrowType.TripleArrow)
        {
            LaunchAdditionalArrow(TripleArrowSpread);
            LaunchAdditionalArrow(-TripleArrowSpread);
        }
    }

    /// <summary>
    /// Called by the character the arrow hit; the arrow stops there.
    /// </summary>
    public void HitMan()
    {
        IsHitMan = true;
        IsArrowFly = false;
        HoldCameraForTime = true;
    }

    private void Update()
    {
        if (!IsArrowFly)
        {
            return;
        }

        // The frame's flight is cut into steps of at most MaxStepDistance, each tested for contacts.
        var flightTime = Time.time - _launchTime;
        var speedX = _startSpeed.x + ArrowInfo.Wind * _flightTime;
        var speedY = _startSpeed.y - GameConstants.GRAVITATION * _flightTime;
        var distance = Mathf.Sqrt(speedX * speedX + speedY * speedY) * (flightTime - _flightTime);
        var steps = (int)(distance / MaxStepDistance) + 1;
        var stepStartTime = _flightTime;
        var obstacles = FindObjectsOfType<Obstacle>();

        for (var i = 1; i <= steps && IsArrowFly; i++)
        {
            _flightTime = stepStartTime + (flightTime - stepStartTime) * i / steps;
            MoveTo(_flightTime);
            CheckContacts(obstacles);
        }

        if (_arrowTrail != null)
        {
            _arrowTrail.DrawTrail();
        }
    }

    /// <summary>
    /// Same equations as ArrowTrail.GetXByTime/GetYByTime, so the arrow follows its trail.
    /// </summary>
    private void MoveTo(float time)
    {
        var wind = ArrowInfo.Wind;
        var gravity = GameConstants.GRAVITATION;
        var position = new Vector3(
            _startPosition.x + _startSpeed.x * time + wind * time * time / 2,
            _startPosition.y + _startSpeed.y * time - gravity * time * time / 2,
            _startPosition.z);
        var velocity = new Vector3(_startSpeed.x + wind * time, _startSpeed.y - gravity * time, 0);

        transform.position = position;
        // The arrow's forward axis points along its flight, as ArcherController aims it with LookAt.
        transform.LookAt(position + velocity);
    }

    /// <summary>
    /// The apple is tested before the man holding it, then the target character, then obstacles
    /// and the ground, then the level bounds.
    /// </summary>
    private void CheckContacts(Obstacle[] obstacles)
    {
        if (HitApple())
        {
            return;
        }

        // Only the side the arrow flies at can be hit, never its shooter.
        var target = IsPlayerArrow ? AppModel.Instance.GameController.Opponent : AppModel.Instance.GameController.Player;
        if (target != null)
        {
            // Character.HitProcess picks the body part and calls HitMan on a hit.
            target.HitProcess(this);
            if (IsHitMan)
            {
                return;
            }
        }

        if (HitObstacle(obstacles))
        {
            return;
        }

        var level = AppModel.Instance.ControllersManager.LevelGeneratorController;
        var position = transform.position;
        if (position.x < level.MinX || position.x > level.MaxX || position.y < level.MinY)
        {
            IsArrowFly = false;
            // The main arrow is removed by ArrowsAttackController, which passes the turn.
            if (_isAdditionalArrow)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Hitting the apple wins the Hit-the-Apple round; the arrow sticks in the apple.
    /// </summary>
    private bool HitApple()
    {
        if (_apple == null || !IsPlayerArrow)
        {
            return false;
        }

        Bounds appleBounds;
        if (!TryGetBounds(_apple, out appleBounds) || !_arrowCollider.bounds.Intersects(appleBounds))
        {
            return false;
        }

        IsArrowFly = false;
        _apple.SavedLocalPos = _apple.transform.localPosition;
        _apple.SavedLocalRotation = _apple.transform.localRotation;
        _apple.IsArrowCollision = true;
        transform.parent = _apple.transform;

        if (!AppModel.Instance.GameController.IsLevelCompleted)
        {
            AppModel.Instance.GameController.LevelCompleteHitTheApple(0);
        }
        return true;
    }

    /// <summary>
    /// The arrow sticks in the first wall or ground tile it touches and damages it.
    /// </summary>
    private bool HitObstacle(Obstacle[] obstacles)
    {
        foreach (var obstacle in obstacles)
        {
            Bounds obstacleBounds;
            if (TryGetBounds(obstacle, out obstacleBounds) && _arrowCollider.bounds.Intersects(obstacleBounds))
            {
                IsArrowFly = false;
                obstacle.Hit(ArrowInfo.BaseDamage);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// World bounds of the object's collider, or of its renderer when it has no collider.
    /// </summary>
    private static bool TryGetBounds(Component component, out Bounds bounds)
    {
        var collider = component.GetComponent<Collider>();
        if (collider != null)
        {
            bounds = collider.bounds;
            return true;
        }

        var renderer = component.GetComponent<Renderer>();
        if (renderer != null)
        {
            bounds = renderer.bounds;
            return true;
        }

        bounds = new Bounds();
        return false;
    }

    /// <summary>
    /// Every arrow that flies counts as a shot, the extra arrows of a triple arrow too, since each
    /// of them can hit (Character counts the hits).
    /// </summary>
    private void AddShotToStatistic()
    {
        switch (AppModel.Instance.GameController.GameType)
        {
            case LevelType.AiOpponent:
                AppModel.Instance.GameController.BattleAiStatistic.AddShotToStatistic(IsPlayerArrow);
                break;
            case LevelType.Multiplayer:
                AppModel.Instance.MultiplayerController.AddShotToStatistic(IsPlayerArrow);
                break;
        }
    }

    /// <summary>
    /// An extra arrow of a triple arrow: same shot with the angle turned by angleDelta. It is kept
    /// with the fallen arrows; the main arrow alone decides when the turn ends.
    /// </summary>
    private void LaunchAdditionalArrow(float angleDelta)
    {
        var arrow = (GameObject)Instantiate(Resources.Load("Arrow"), transform.position, transform.rotation);
        var arrowInfo = new ArrowInfo(ArrowInfo.IsPlayerArrow, ArrowInfo.Angle + angleDelta, ArrowInfo.Power,
            ArrowInfo.ArrowType, ArrowInfo.BaseDamage, ArrowInfo.AdditionalDamage, ArrowInfo.IsCritical,
            ArrowInfo.Wind, ArrowInfo.StartPosition, ArrowInfo.DamageAmplifier);

        arrow.GetComponent<ArrowController>().Initialize(arrowInfo, _side, true);
        AppModel.Instance.ControllersManager.AttackController.AddAdditionalArrowToFallen(arrow);
    }
}

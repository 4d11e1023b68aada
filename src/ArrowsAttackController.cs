/*
 * Runs the turn flow of an archery duel: which side shoots, the wind for each turn, the arrow in
 * the player's hand, drag-to-aim input, the shot, and clean-up of landed arrows. Initialize sets
 * the first turn, the wind, the camera, the timer and the tutorial state, and it must run before
 * LateUpdate does anything. Each LateUpdate retires landed or out-of-bounds arrows and passes the
 * turn away from frozen characters. Once the camera has stopped, it fires a pending AI shot or
 * lets the player load, aim and release an arrow. _opponentTurn, _isShoted, _currentArrow and
 * _opponentArrow are the state these steps hand to each other.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Collections;
using System;
using DigitalOpus.MB.Core;

public class ArrowsAttackController : MonoBehaviour
{
    /// <summary>
    /// Seconds the camera waits before moving on, used when a landed player arrow asks for this
    /// through HoldCameraForTime.
    /// </summary>
    private const float CameraWaitTime = 2f;

    [SerializeField]
    private tk2dTextMesh _windLabel;

    [SerializeField]
    private tk2dTextMesh _windShadowLabel;

    [SerializeField]
    private ShadowTextController _yourTurn;

    [SerializeField]
    private TimerController _timer;

    [SerializeField]
    private ArrowsTypeController _arrowsTypeController;

    [SerializeField]
    private BattleItemsController _battleItemsController;

    [SerializeField]
    private FingerEffect _fingerEffectFirst;

    [SerializeField]
    private FingerEffect _fingerEffectSecond;

    [SerializeField]
    private FingerEffect _fingerEffectThird;


    [SerializeField]
    private BattleTutorEffect2 _battleTutorEffect;

    /// <summary>
    /// Arrows that have landed and stay in the scene; RemoveRedundantArrow destroys the oldest once
    /// the count passes GameConstants.MaxArrowCount.
    /// </summary>
    private List<GameObject> _fallenArrows = new List<GameObject>();

    private ArrowUiAiming _arrowUiAiming;

    private Camera _camera;

    private GameObject _currentArrow;

    private ArrowController _arrowController;

    private ArrowType _currentArrowType;

    private GameObject _opponentArrow;

    /// <summary>
    /// Screen point where the current drag started; Aiming measures both power and direction from
    /// it.
    /// </summary>
    private Vector3 _mouseDownPosition;

    /// <summary>
    /// Drag strength, clamped to 0..GameConstants.MaxPower in Aiming and scaled by
    /// GameConstants.SpeedFactor when the arrow is shot.
    /// </summary>
    private float _power = 0;

    private float _windDefault = 0f;

    /// <summary>
    /// True while the player may not load or aim. It is set when the player shoots or times out,
    /// and it is cleared when the opponent's arrow lands or leaves the level, among other turn
    /// changes.
    /// </summary>
    private bool _opponentTurn = false;

    /// <summary>
    /// Set when a drag begins on the attack area; it gates touch handling in PlayerShotingProcess.
    /// </summary>
    private bool _startShot = false;

    /// <summary>
    /// True from the player's release until that arrow lands or leaves the level, which blocks a
    /// second shot.
    /// </summary>
    private bool _isShoted = false;

    private bool _isInitialized = false;
    private bool _isAI = true;

    private float _currentWind;

    private WindScenario windScenario;

    /// <summary>
    /// Whether the 15-second HitTheApple timer has started; it starts on the first aiming frame,
    /// not at initialization.
    /// </summary>
    private bool _playTimerApple;

    /// <summary>
    /// Pending AI shot; LateUpdate fires the AI only while this is set, and ShotOpponentArrow
    /// clears it.
    /// </summary>
    private bool _aiShot;

    /// <summary>
    /// Round time at which the AI shoots. It is rerolled to 7..11 on each AI turn, because the
    /// integer Random.Range excludes its upper bound.
    /// </summary>
    private int _randomShotTime = 10;

	private bool _isUsedItem;

    public bool OpponentTurn
    {
        get
        {
            return _opponentTurn;
        }
    }

    // Use this for initialization
    public void Initialize(bool playerTurn = true)
    {
        _camera = AppModel.Instance.ControllersManager.CameraController.GetComponent<Camera>();
        var gameType = AppModel.Instance.GameController.GameType;

        _arrowUiAiming = FindObjectOfType<ArrowUiAiming>();
		AiController.isUsedItem = false;

        // playerTurn false starts the match with the opponent charging; true shows a new wind at
        // once and moves the camera to the player.
        _opponentTurn = !playerTurn;

        if (gameType == LevelType.AiOpponent)
        {
            // Picks 0, 1 or 2, because the integer upper bound is exclusive.
            AiController.aiQuestNum = UnityEngine.Random.Range(0, 3);
        }

        // Both branches create a fresh WindScenario. Only the player branch advances it and shows
        // the wind at once, and in Multiplayer it sends the scenario index so both sides share it.
        if (OpponentTurn)
        {
            _arrowsTypeController.ShowUi(false);
            ChargeOpponentCharacter();
            windScenario = new WindScenario();
        }
        else
        {
            windScenario = new WindScenario();
            windScenario.AddCountTurn();
            _currentWind = windScenario.GetCurrentWind();
            SetWindRound(_currentWind);
            if (gameType == LevelType.Multiplayer)
            {
                AppModel.Instance.MultiplayerController.SendWind(windScenario.NumbCurrentScenario);
            }
            AppModel.Instance.ControllersManager.CameraController.MoveToLeftPosition();
        }
        // Runs after the turn branch and overrides it: scenario index 0, the wind label hidden, no
        // turn banner, and a camera pan to the right and back to the player.
        if (gameType == LevelType.HitTheApple)
        {
            _playTimerApple = false;
            _arrowsTypeController.ShowUi(false);
            windScenario = new WindScenario();
            windScenario.NumbCurrentScenario = 0;
            _currentWind = windScenario.GetCurrentWind();
            SetWindRound(_currentWind);
            OffLabelWind();
            _yourTurn.gameObject.SetActive(false);
            AppModel.Instance.ControllersManager.CameraController.MoveToRightPosition(0, () =>
            {
                AppModel.Instance.ControllersManager.CameraController.MoveToLeftPosition(1f, null, 1f);
            }, 1f);
        }
        _isInitialized = true;

		// A timer that is already running is left alone, and HitTheApple sets its own 15-second
		// timer when aiming starts.
		if (!_timer.IsStarted&&gameType != LevelType.HitTheApple)
        {
            _timer.SetTimer(GameConstants.TIME_FOR_TURN, TimeUp);
        }

        // Tutorial start: the timer is stopped, only spell slot 0 is free, potion clicks go to
        // HandlerClickPotion, and the first hint text and finger are shown.
        if (AppModel.Instance.GameController.IsTutor)
        {
			_timer.Stop ();
            _battleItemsController.onClickPotion += HandlerClickPotion;
            _arrowsTypeController.BlockSpelForTutor(0, false);
            _arrowsTypeController.BlockSpelForTutor(1, true);
            _battleItemsController.BlockPotionSpel(true);

            AppModel.Instance.GameController.MenuManager.TutorTextController.ShowText(3);

            _fingerEffectFirst.Play();
        }
        else
        {
            // Outside the tutorial all three slots are unblocked and every tutorial effect is
            // closed.
            for (int i = 0; i < 3; i++)
            {
                _arrowsTypeController.BlockSpelForTutor(i, false);
            }
            TutorOff();
        }
    }

    /// <summary>
    /// Hands the turn to the opponent. After the camera reaches the right side, the banner and wind
    /// for the new turn are shown and an arrow is put in the opponent's hand. In AiOpponent it also
    /// arms the AI shot with a new random time.
    /// </summary>
    private void ChargeOpponentCharacter(float cameraWaitTime = 0)
    {
        AppModel.Instance.ControllersManager.CameraController.MoveToRightPosition(cameraWaitTime, () =>
        {
            SetTurnLabel(false);
            CreateArrow();

            if(AppModel.Instance.GameController.GameType == LevelType.AiOpponent)
            {
                _aiShot = true;
                _randomShotTime = UnityEngine.Random.Range(7, 12);
            }
        }, 1f);
    }

    private void CreateArrow()
    {
        _opponentArrow = (GameObject)Instantiate(Resources.Load("Arrow"));
    	AppModel.Instance.GameController.Opponent.Charge(_opponentArrow, false);
    }

    /// <summary>
    /// Each call advances the wind scenario, so the wind changes every turn, and then shows the
    /// banner for whose turn it is.
    /// </summary>
    public void SetTurnLabel(bool playerTurn)
    {
        windScenario.AddCountTurn();
        _currentWind =  windScenario.GetCurrentWind();
        SetWindRound(_currentWind);

        var gameType = AppModel.Instance.GameController.GameType;
        _yourTurn.gameObject.SetActive(gameType != LevelType.HitTheApple);
        _yourTurn.SetText(playerTurn ? "Your turn!" : "Opponent turn");
        _yourTurn.SetTextColor(playerTurn ? new Color(1, 0.8f, 0.3f) : Color.magenta, true);

        if (gameType == LevelType.HitTheApple)
        {
            return;
        }
        // The opponent's turn timer has no callback, so its expiry does not run TimeUp. The
        // player's timer runs TimeUp, except in the tutorial.
        if (playerTurn == false)
        {
            _timer.SetTimer(GameConstants.TIME_FOR_TURN, null);
        }
        else if (AppModel.Instance.GameController.IsTutor == false)
        {
            _timer.SetTimer(GameConstants.TIME_FOR_TURN, TimeUp);
        }
    }

    public void UpdateArrowsUi()
    {
        _arrowsTypeController.UpdateUi();
    }

    /// <summary>
    /// Destroys every arrow this controller holds and clears the init flag, so LateUpdate stays
    /// idle until Initialize runs again.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject arrow in _fallenArrows)
        {
            Destroy(arrow);
        }
        _fallenArrows.Clear();

        Destroy(_currentArrow);
        if (_opponentArrow != null)
        {
            Destroy(_opponentArrow);
        }
        _arrowController = null;
        _isInitialized = false;
        _isShoted = false;
    }

    /// <summary>
    /// Jumps the wind to a given scenario index instead of advancing it, and shows it the same way
    /// SetWindRound does.
    /// </summary>
    public void ChangeWind(int value)
    {
        windScenario.NumbCurrentScenario = value;
        _currentWind = windScenario.GetCurrentWind();
        SetWindRound(_currentWind);
        AppModel.Instance.ControllersManager.CameraController.SetCloudsSpeed(-0.001f * _currentWind);
    }

    private void SetWindRound(float wind)
    {
        ShowWindLabel(wind);
        // Clouds drift against the wind's sign: a wind of 5 gives a cloud speed of -0.005.
        AppModel.Instance.ControllersManager.CameraController.SetCloudsSpeed(-0.001f * wind);
    }

    private void ShowWindLabel(float valueWind)
    {
        this._windLabel.text = valueWind.ToString();
        this._windShadowLabel.text = valueWind.ToString();
    }

    private void OffLabelWind()
    {
        _windLabel.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays the opponent's shot from the received ArrowInfo; if no arrow is in the opponent's
    /// hand, one is created first.
    /// </summary>
    public void ShotOpponentArrow(ArrowInfo arrowInfo)
    {
        if (_opponentArrow == null)
        {
            Debug.LogWarning("null opponentArrow");
            CreateArrow();
        }
        var arrowController = _opponentArrow.GetComponent<ArrowController>();
        if (arrowController == null)
        {
            Debug.LogWarning("null ArrowController");
            return;
        }
        // The arrow starts flying from the left side only when the opponent's shot callback runs.
        AppModel.Instance.GameController.Opponent.OpponentShot(arrowInfo, () =>
        {
            arrowController.Initialize(arrowInfo, GameSide.Left, false);
        });
        AppModel.Instance.ControllersManager.ChatController.Enable(true);
        _timer.Stop();
        // Clearing the flag stops LateUpdate from firing the AI again in the same turn.
        if(AppModel.Instance.GameController.GameType == LevelType.AiOpponent)
        {
            _aiShot = false;
        }
    }

    /// <summary>
    /// Gives the turn back to the player after the opponent's time ran out, and removes the
    /// opponent's unshot arrow.
    /// </summary>
    public void OpponentTimeUp()
    {
        Destroy(_opponentArrow);
        AppModel.Instance.GameController.Opponent.DefaultAnimation();
        AppModel.Instance.ControllersManager.CameraController.MoveToLeftPosition();
        AppModel.Instance.ControllersManager.ChatController.Enable(true);
        _opponentTurn = false;
    }

    /// <summary>
    /// Forces both sides to an agreed turn: both in-hand arrows are removed, then the camera
    /// returns to the player or the opponent is charged.
    /// </summary>
    public void SyncOpponentsTurn(bool playerTurn)
    {
        AppModel.Instance.ControllersManager.ChatController.Enable(playerTurn);
        Destroy(_opponentArrow);

        Destroy(_currentArrow);
        if (playerTurn)
        {
            AppModel.Instance.ControllersManager.CameraController.MoveToLeftPosition();
        }
        else
        {
            ChargeOpponentCharacter();
        }
        _opponentTurn = !playerTurn;
    }

    public void AddAdditionalArrowToFallen(GameObject arrow)
    {
        _fallenArrows.Add(arrow);
    }

    #region PlayerShot below section

    /// <summary>
    /// Records the drag start only when an arrow is in hand; _startShot then lets touch handling
    /// run.
    /// </summary>
    private void OnClickAttackArea()
    {
        if (_currentArrow == null)
        {
            return;
        }

        StartTouch(Input.mousePosition);
        _startShot = true;
    }

    private int GetBaseArrowDamage()
    {
        // Example: a roll of 15 with a factor of 1 gives 15; the scaled value is truncated to int.
        float damageFactor = _currentArrowType == ArrowType.TripleArrow ? GameConstants.TripleArrowFactor : 1f;
        return (int)(UnityEngine.Random.Range(AppModel.Instance.PlayerInfo.Bow.MinDamage, AppModel.Instance.PlayerInfo.Bow.MaxDamage + 1) * damageFactor);
    }
    private bool IsCritical()
    {
        // The integer roll runs 0..99, so a chance of 25 is true for 25 of the 100 values.
        return UnityEngine.Random.Range(0, 100) < AppModel.Instance.PlayerInfo.Bow.CriticalDamageChance;
    }

    private void ShotTheArrow()
    {
        // Blocks a shot with no arrow in hand, a second release, or a release while the player
        // can't aim.
        if (_currentArrow == null || _isShoted || !AppModel.Instance.GameController.Player.CanAiming)
        {
            return;
        }

        _startShot = false;
        _arrowUiAiming.Show(false);

        // Bow pitch is 360 minus the holder's x rotation, converted to radians; x = 330 gives 30
        // degrees, about 0.524 rad.
        float angleRad = (360f - AppModel.Instance.GameController.Player.AimingHolder.eulerAngles.x) * Mathf.PI / 180.0f;
        float damageAmplifier = AppModel.Instance.GameController.Player.ArrowGetAmplifierDamage ? GameConstants.ArrowAmplifierDamageValue : 1f;

        ArrowInfo arrowInfo = new ArrowInfo(true, angleRad, _power * GameConstants.SpeedFactor, _currentArrowType, GetBaseArrowDamage(), 0, IsCritical(), _currentWind, _arrowController.transform.position, damageAmplifier);

        // The arrow is launched from the right side only when the player's shot callback runs; the
        // rest of this method goes on at once.
        AppModel.Instance.GameController.Player.ShotArrow(() =>
        {
            _arrowController.Initialize(arrowInfo, GameSide.Right, false);
        });

        SetCooldown();
        SendShotInfo();
        if (AppModel.Instance.GameController.GameType != LevelType.HitTheApple)
        {
            _timer.Stop();
        }
        // Setting _opponentTurn here blocks player input in LateUpdate until the turn comes back.
        _isShoted = true;
        _opponentTurn = true;
    }

    /// <summary>
    /// In HitTheApple the cooldown goes on the Opponent, which is also where ArrowsTypeController
    /// reads cooldowns in that mode.
    /// </summary>
    private void SetCooldown()
    {
        if (AppModel.Instance.GameController.GameType != LevelType.HitTheApple)
        {
            AppModel.Instance.GameController.Player.SetArrowCooldown(_currentArrowType);
        }
        else
        {
            AppModel.Instance.GameController.Opponent.SetArrowCooldown(_currentArrowType);
        }
    }

    /// <summary>
    /// Timer callback for the player's turn. It drops the unshot arrow, hides the aiming UI and the
    /// picker, and passes the turn in Multiplayer and AiOpponent.
    /// </summary>
    private void TimeUp()
    {
        if (_currentArrow != null)
        {
            Destroy(_currentArrow.gameObject);
        }
        _startShot = false;
        _arrowUiAiming.Show(false);
        _arrowsTypeController.ShowUi(false);
        AppModel.Instance.GameController.Player.DefaultAnimation();
        if (AppModel.Instance.GameController.GameType == LevelType.Multiplayer)
        {
            AppModel.Instance.MultiplayerController.PlayerTimeUp();
            ChargeOpponentCharacter();
        }
        if(AppModel.Instance.GameController.GameType == LevelType.AiOpponent)
        {
            ChargeOpponentCharacter();
        }
        Instantiate(Resources.Load("TimeUp"), new Vector3(0, 0, -17), Quaternion.identity);
        _opponentTurn = true;
    }

    /// <summary>
    /// Runs on every player-turn frame and does nothing while an arrow is in hand. In other modes,
    /// the first frame with the picker down starts the turn through SetTurnLabel and raises the
    /// picker. No arrow appears until a type is chosen.
    /// </summary>
    private void AddArrowToHand()
    {
        if (_currentArrow != null)
        {
            return;
        }
        if (AppModel.Instance.GameController.GameType != LevelType.HitTheApple)
        {

            if (_arrowsTypeController.Showed == false)
            {
                SetTurnLabel(true);
                _arrowsTypeController.ShowUi(true);
            }
        }
        else
        {
            // HitTheApple needs no pick. Each loaded arrow counts a turn, and once the count
            // passes 5 the level is completed with 2.
            windScenario.AddCountTurn();
            if (windScenario.CountTurn > 5)
            {
                AppModel.Instance.GameController.LevelCompleteHitTheApple(2);
            }
        }
        if (_arrowsTypeController.CanAddArrow)
        {
            // The type is read before ShowUi(false) below, because that call resets the picker to
            // SimpleArrow.
            _currentArrowType = _arrowsTypeController.ArrowType;
            if (AppModel.Instance.GameController.IsTutor == true)
            {
                if (_fingerEffectFirst != null)
                {
                    // Tutorial step: choosing the simple arrow closes the first finger and shows
                    // the aiming hint.
                    if ((int)_currentArrowType == 0)
                    {
                        _fingerEffectFirst.Close();
                        if (_battleTutorEffect != null)
                        {
                            _battleTutorEffect.Play();
                            AppModel.Instance.GameController.MenuManager.TutorTextController.ShowText(4);
                        }
                    }
                }
            }

            if (AppModel.Instance.GameController.IsTutor == true)
            {
                if (_fingerEffectThird != null)
                {
                    // Tutorial step: choosing the triple arrow closes the last finger and frees
                    // slot 0 again.
                    if (_currentArrowType == ArrowType.TripleArrow)
                    {
                        _fingerEffectThird.Close();
                        _arrowsTypeController.BlockSpelForTutor(0, false);
                    }
                }
            }
            _currentArrow = (GameObject)Instantiate(Resources.Load("Arrow"));
            _arrowController = _currentArrow.GetComponent<ArrowController>();

            _arrowsTypeController.ShowUi(false);

            AppModel.Instance.GameController.Player.Charge(_currentArrow, true);
        }

    }

    /// <summary>
    /// Out-of-bounds arrows are handled first, so they are destroyed instead of kept as fallen.
    /// Then landed arrows are moved to the list, and the list is trimmed.
    /// </summary>
    private void ProccesRemoveRedundantArrows()
    {
        RemoveInvisibleArrow();
        AddFallenArrowToList();
        RemoveRedundantArrow();
    }

    private void RemoveInvisibleArrow()
    {
        if (_currentArrow != null)
        {
            // An arrow past the level's MinX or MaxX is destroyed, and the turn moves on as if it
            // had landed.
            if (_currentArrow.transform.position.x > AppModel.Instance.ControllersManager.LevelGeneratorController.MaxX ||
                _currentArrow.transform.position.x < AppModel.Instance.ControllersManager.LevelGeneratorController.MinX)
            {
                _isShoted = false;
                Destroy(_currentArrow);

                PlayerShotCameraMove();
            }
        }
        if (_opponentArrow != null)
        {
            if (_opponentArrow.transform.position.x < AppModel.Instance.ControllersManager.LevelGeneratorController.MinX ||
                _opponentArrow.transform.position.x > AppModel.Instance.ControllersManager.LevelGeneratorController.MaxX)
            {
                AppModel.Instance.ControllersManager.CameraController.MoveToLeftPosition();
                _opponentTurn = false;
                Destroy(_opponentArrow);
            }
        }
    }

    /// <summary>
    /// Next step after a player's arrow is done: HitTheApple returns to the player, and Multiplayer
    /// and AiOpponent pass the turn to the opponent. Other modes do nothing.
    /// </summary>
    private void PlayerShotCameraMove(float waitTime = 0)
    {
        switch (AppModel.Instance.GameController.GameType)
        {
            case LevelType.HitTheApple:
                AppModel.Instance.ControllersManager.CameraController.MoveToLeftPosition(waitTime, null, 1f);
                break;
            case LevelType.Multiplayer:
            case LevelType.AiOpponent:
                ChargeOpponentCharacter(waitTime);
                break;
            default:
                break;
        }
    }

    private void SendShotInfo()
    {
		if (AppModel.Instance.GameController.GameType == LevelType.Multiplayer)
        {
            AppModel.Instance.MultiplayerController.SendActionToOpponent(_arrowController.ArrowInfo);
        }
    }

    private void AddFallenArrowToList()
    {
        // A shot arrow that stopped flying is kept as fallen and the turn passes on. If the arrow
        // asks to hold the camera, the move waits CameraWaitTime first.
        if (_isShoted && (_arrowController.IsArrowFly == false))
        {
            _fallenArrows.Add(_currentArrow);
            _currentArrow = null;
            _isShoted = false;
            var waitTime = _arrowController.HoldCameraForTime ? CameraWaitTime : 0;
            PlayerShotCameraMove(waitTime);
        }

        if (OpponentTurn && _opponentArrow != null)
        {
            var opponentArrowController = _opponentArrow.GetComponent<ArrowController>();
            // A non-null ArrowInfo tells a shot arrow apart from one still in the opponent's hand,
            // which is not flying either.
            if (opponentArrowController.ArrowInfo != null && opponentArrowController.IsArrowFly == false)
            {
                AppModel.Instance.ControllersManager.CameraController.MoveToLeftPosition();
                _fallenArrows.Add(_opponentArrow);
                _opponentArrow = null;
                _opponentTurn = false;
            }
        }
    }

    private void PlayerShotingProcess()
    {
        if (!_startShot)
        {
            return;
        }

        TouchProcess();
    }

    #region ui_control_aiming
    private void StartTouch(Vector2 position)
    {
        _mouseDownPosition = position;
    }

    /// <summary>
    /// Drag-back aiming: the bow points from itself along the reverse of the drag, and power grows
    /// with how far the pointer moved left of the drag start.
    /// </summary>
    private void Aiming(Vector2 position)
    {
        if (!AppModel.Instance.GameController.Player.CanAiming)
        {
            return;
        }
        if (AppModel.Instance.GameController.GameType == LevelType.HitTheApple)
        {
            if (!_playTimerApple)
            {
                _timer.SetTimer(15);
                _playTimerApple = true;
            }
        }

        Vector3 bowScreenPosition = _camera.WorldToScreenPoint(AppModel.Instance.GameController.Player.AimingHolder.position);

        float deltaZeroX = bowScreenPosition.x - position.x;
        float deltaZeroY = position.y - bowScreenPosition.y;


        // The target is the bow's screen point plus (drag start minus pointer), which mirrors the
        // drag through the bow; it is then turned into world space at the bow's depth.
        Vector3 finish = _camera.ScreenToWorldPoint(new Vector3(_mouseDownPosition.x + deltaZeroX, _mouseDownPosition.y - deltaZeroY, bowScreenPosition.z));
        // Example: a start x of 500, a pointer x of 400 and a factor of 0.1 give power 10;
        // dragging to the right gives 0.
        _power = Mathf.Min(Mathf.Max(0, (int)((_mouseDownPosition.x - position.x) * GameConstants.ArrowPowerFactor)), GameConstants.MaxPower);
        // The bow turns only toward points to its right, so it never faces backward.
        if (finish.x > AppModel.Instance.GameController.Player.AimingHolder.position.x)
        {
            AppModel.Instance.GameController.Player.AimingHolder.LookAt(finish);
        }
        _arrowUiAiming.DrawArrow(_mouseDownPosition, position, _power);
    }

    private void TouchProcess()
    {
        // Every active touch is handled, but the aim follows Input.mousePosition, not each touch's
        // own position.
        foreach (var touch in Input.touches)
        {
            if (_currentArrow != null)
            {
                if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    AppModel.Instance.GameController.Player.Aiming(_mouseDownPosition, _power);
                    Aiming(Input.mousePosition);
                }
                // Lifting or cancelling a touch releases the shot; in the tutorial this also
                // closes the aiming hint.
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    ShotTheArrow();
                    if (AppModel.Instance.GameController.IsTutor == true)
                    {
                        if (_battleTutorEffect != null)
                        {
                            _battleTutorEffect.Close();
                            AppModel.Instance.GameController.MenuManager.TutorTextController.OffAllText();
                        }
                    }
                }
            }
        }
    }

    #endregion

    private void RemoveRedundantArrow()
    {
        // In Unity, destroyed arrows compare equal to null, so they are dropped first. Only one
        // arrow is removed per frame, so an overfull list shrinks over several frames.
        _fallenArrows.RemoveAll(arrow => arrow == null);
        if (_fallenArrows.Count > GameConstants.MaxArrowCount)
        {
            Destroy(_fallenArrows[0]);
            _fallenArrows.RemoveAt(0);
        }
    }

    #endregion

    /// <summary>
    /// A frozen character loses its turn once, because the flag is cleared right away. The camera
    /// moves to the other side after 2 seconds.
    /// </summary>
    private void CheckPlayersFrozened()
    {
        if (AppModel.Instance.GameController.GameType == LevelType.HitTheApple)
        {
            return;
        }
        if (AppModel.Instance.GameController.Player.IsFrozen)
        {
            ChargeOpponentCharacter(2f);
            AppModel.Instance.GameController.Player.IsFrozen = false;
            _opponentTurn = true;
        }
        if (AppModel.Instance.GameController.Opponent.IsFrozen)
        {
            AppModel.Instance.ControllersManager.CameraController.MoveToLeftPosition(2f, null, 1f);
            AppModel.Instance.GameController.Opponent.IsFrozen = false;
            _opponentTurn = false;
        }

    }

    /// <summary>
    /// Clean-up and the frozen checks run every frame; AI firing and player input wait until the
    /// camera has stopped.
    /// </summary>
    private void LateUpdate()
    {
        if (!_isInitialized)
        {
            return;
        }

        if (AppModel.Instance.GameController.IsLevelCompleted)
        {
            return;
        }

        ProccesRemoveRedundantArrows();
        CheckPlayersFrozened();

        if (AppModel.Instance.ControllersManager.CameraController.IsMoving)
        {
            return;
        }

        if (AppModel.Instance.GameController.GameType == LevelType.AiOpponent && _aiShot)
        {
            // The AI turn is keyed on whole round-time values: it uses an item at 12 and shoots at
            // _randomShotTime.
            if(_timer.GetRoundTime() == 12)
            {
                AiController.UseItem();
            }
            else if(_timer.GetRoundTime() == _randomShotTime)
            {
                AiController.AiShot(_opponentArrow, _currentWind);
            }
        }

        // In HitTheApple the player may load and shoot whatever _opponentTurn holds.
        if (AppModel.Instance.GameController.GameType != LevelType.HitTheApple && OpponentTurn)
        {
            return;
        }

        ShowTutorHeal();

        AddArrowToHand();
        PlayerShotingProcess();
    }

    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(10);
    }

    #region tutor_controller

    /// <summary>
    /// Tutorial step on the first potion click: it unsubscribes itself, frees slot 1 and moves the
    /// finger hint to the triple arrow.
    /// </summary>
    private void HandlerClickPotion()
    {
        _battleItemsController.onClickPotion -= HandlerClickPotion;
        _arrowsTypeController.BlockSpelForTutor(1, false);
        _fingerEffectSecond.Close();
        _fingerEffectThird.Play();
        AppModel.Instance.GameController.MenuManager.TutorTextController.OffAllText();
    }

    /// <summary>
    /// While the tutorial player is below full health, each frame frees the potion, blocks slot 0
    /// and shows the heal hint.
    /// </summary>
    private void ShowTutorHeal()
    {
        if (AppModel.Instance.GameController.IsTutor == false)
        {
            return;
        }

        Character character = AppModel.Instance.GameController.Player;
        if (_fingerEffectSecond != null)
        {
            if (character.HitPoints != character.MaxHitPoints)
            {
                _battleItemsController.BlockPotionSpel(false);
                _arrowsTypeController.BlockSpelForTutor(0, true);
                _fingerEffectSecond.Play();
                AppModel.Instance.GameController.MenuManager.TutorTextController.ShowText(5);
            }
        }
    }
    #endregion

    /// <summary>
    /// Stops the timer first, so the score is read from the final timer value.
    /// </summary>
    public int GetScoreHitAppleAndStopTimer()
    {
        _timer.Stop();
        return _timer.GetTimerScore();
    }
	public void StopTimer()
	{
		_timer.Stop();
	}
	/// <summary>
	/// Closes every tutorial effect that is assigned.
	/// </summary>
	private void TutorOff()
	{
		if(_fingerEffectFirst!=null)
		{
			_fingerEffectFirst.Close();
		}
		if(_fingerEffectSecond!=null)
		{
			_fingerEffectSecond.Close();
		}
		if(_fingerEffectThird!=null)
		{
			_fingerEffectThird.Close();
		}
		if(_battleTutorEffect!=null)
		{
			_battleTutorEffect.Close();
		}
	}
}

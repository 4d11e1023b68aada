/*
 * Fills the stat labels once, in Awake, from AppModel.Instance.PlayerInfo, and spins a character
 * model about its vertical axis by horizontal drag. OnClickRotateArea records the start position
 * and sets _canRotate. While that flag is set, Update's touch handler turns the model each frame
 * by the x change since the last frame. An ended or canceled touch clears the flag. MouseTouch
 * does the same for the left mouse button.
 */
using UnityEngine;

public class PlayerParamsViewController : MonoBehaviour
{
    #region Fields
    [SerializeField] private ShadowTextController _rating;
    [SerializeField] private ShadowTextController _critical;
    [SerializeField] private ShadowTextController _damage;
    [SerializeField] private ShadowTextController _health;
    [SerializeField] private ShadowTextController _heag;
    [SerializeField] private ShadowTextController _chest;
    [SerializeField] private ShadowTextController _legs;
    [SerializeField] private Transform _character;

    private Vector2 _startTouch;
    private bool _canRotate;
    #endregion

    #region UnityMethods
    private void Awake()
    {
        SetPlayerParams(AppModel.Instance.PlayerInfo);
    }
    #endregion

    #region PrivateMethods
    private void SetPlayerParams(CharacterInfo player)
    {
        // Shown as current experience over experience needed, for example 40/100.
        _rating.SetText(string.Format("{0}/{1}", player.Experience, player.ExpToNextLvl));
        _critical.SetText(player.Bow.CriticalDamageChance.ToString());
        _damage.SetText(player.Bow.MinDamage.ToString() + "-" + player.Bow.MaxDamage.ToString());
        _health.SetText(player.HitPoints.ToString());
        _heag.SetText(player.Armour.HeadDefence.ToString());
        _chest.SetText(player.Armour.BodyDefence.ToString());
        _legs.SetText(player.Armour.LegsDefence.ToString());
    }

    private void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    private void RotateCharacterProcess()
    {
        var touches = Input.touches;

        foreach (var t in touches)
        {
            if (t.phase == TouchPhase.Moved)
            {
                if (_canRotate)
                {
                    // If start x is 300 and the finger is now at 288, the model yaws +12 degrees.
                    // Moving the start point afterwards means each frame rotates only by that
                    // frame's movement.
                    _character.Rotate(0, _startTouch.x - t.position.x, 0);
                    _startTouch = t.position;
                }
            }

            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                // Any touch ending clears the flag, even if another finger is still dragging.
                _canRotate = false;
            }
        }
    }

    private void Update()
    {
        RotateCharacterProcess();
    }

    private void OnClickRotateArea()
    {
        // The guard keeps a repeated click from resetting the start point in the middle of a drag.
        if (!_canRotate)
        {
            _startTouch = Input.mousePosition;
            _canRotate = true;
        }
    }

    private void MouseTouch()
    {
        if (Input.GetMouseButton(0) && _canRotate)
        {
            _character.Rotate(0, _startTouch.x - Input.mousePosition.x, 0);
            _startTouch = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            _canRotate = false;
        }
    }
    #endregion
}

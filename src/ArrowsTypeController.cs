/*
 * Shows the arrow-type picker and keeps the player's choice. OnEnable puts up to three equipped
 * arrow buttons into holder slots, in the order PlayerInfo.GetAvailableArrow gives. Any slot
 * except the first that reports SimpleArrow stays empty. A click picks a type unless it is on
 * cooldown or out of stock, and ShowUi raises or lowers the panel through the animator, clearing
 * the choice when it is lowered. Cooldowns come from the Opponent in HitTheApple and from the
 * Player otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArrowsTypeController : MonoBehaviour
{
    [SerializeField]
    private Transform[] _arrowsUiHolders;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private List<ArrowUiCooldownController> _arrowsCooldownUi;

    [SerializeField]
    private GameObject[] _blocks;

    public ArrowType ArrowType { get; private set; }

    public bool IsArrowChoosed { get; private set; }

    public bool Showed
    {
        get
        {
            // The panel counts as shown only while layer 0's current state is "Up".
            return _animator.GetCurrentAnimatorStateInfo(0).IsName("Up");
        }
    }

    public bool CanAddArrow
    {
        get
        {
            // HitTheApple needs no pick, so an arrow can always be added there.
            return AppModel.Instance.GameController.GameType == LevelType.HitTheApple || IsArrowChoosed;
        }
    }

    private void OnEnable()
    {
        // All buttons are hidden first; only the buttons matched to a slot are shown again.
        foreach (var arrowUi in _arrowsCooldownUi)
        {
            arrowUi.gameObject.SetActive(false);
        }
        var equipedArrowsControllers = _arrowsCooldownUi.FindAll(arrow => AppModel.Instance.PlayerInfo.IsArrowEquiped(arrow.ArrowType));

        for (int i = 0; i < 3; i++)
        {
            ArrowType type = AppModel.Instance.PlayerInfo.GetAvailableArrow(i);
            if (type == ArrowType.SimpleArrow && i != 0)
            {
                continue;
            }
            var currentArrow = equipedArrowsControllers.Find(arrow => arrow.ArrowType == type);
            
            currentArrow.transform.position = _arrowsUiHolders[i].position;
            currentArrow.transform.parent = _arrowsUiHolders[i];
            currentArrow.gameObject.SetActive(true);
        }
    }

    public void UpdateUi()
    {
        foreach (var arrowUi in _arrowsCooldownUi)
        {
            if (AppModel.Instance.PlayerInfo.IsArrowEquiped(arrowUi.ArrowType))
            {
                arrowUi.UpdateUi(GetArrowsCooldownValue(arrowUi.ArrowType));
            }
        }
    }

    private void OnClickArrow(tk2dUIItem clickedItem)
    {
        var arrowType = clickedItem.GetComponent<ArrowUiCooldownController>().ArrowType;

        // Rejected on cooldown, and for non-simple types when none are in inventory. Simple arrows
        // ignore the count. A rejected pick keeps the type chosen before.
        if (GetArrowsCooldownValue(arrowType) > 0 || 
            (arrowType != ArrowType.SimpleArrow && AppModel.Instance.PlayerInfo.GetInventoryItemsCount(arrowType) == 0))
        {
            return;
        }

        // Every accepted pick calls RemoveItemFromInventory, simple arrows included. In the
        // tutorial, picking the triple arrow blocks slot 1 again.
        ArrowType = arrowType;
        AppModel.Instance.PlayerInfo.RemoveItemFromInventory(ArrowType);
        IsArrowChoosed = true;

        if (AppModel.Instance.GameController.IsTutor == true)
        {
            if (ArrowType == ArrowType.TripleArrow)
            {
                BlockSpelForTutor(1, true);
            }
        }
    }

    /// <summary>
    /// Raising the panel refreshes each equipped button's cooldown. Lowering it resets the choice
    /// to SimpleArrow, so CanAddArrow stays false until a new pick.
    /// </summary>
    public void ShowUi(bool show)
    {
        if (show)
        {
            foreach (var arrowUi in _arrowsCooldownUi)
            {
                if (AppModel.Instance.PlayerInfo.IsArrowEquiped(arrowUi.ArrowType))
                {
                    arrowUi.UpdateUi(GetArrowsCooldownValue(arrowUi.ArrowType));
                }
            }
        }
        else
        {
            ArrowType = ArrowType.SimpleArrow;
            IsArrowChoosed = false;
        }

        // The animation plays only when the state changes, so repeated calls don't restart it.
        if (Showed != show)
        {
            var animName = show ? "Up" : "Down";
            _animator.Play(animName);
        }
    }

    private int GetArrowsCooldownValue(ArrowType arrowType)
    {
        Character character = AppModel.Instance.GameController.GameType == LevelType.HitTheApple
                ? AppModel.Instance.GameController.Opponent
                : AppModel.Instance.GameController.Player;
        // With no character yet, every type reads as off cooldown.
        if (character == null)
        {
            return 0;
        }
        return character.ArrowsCooldown[arrowType];
    }

    /// <summary>
    /// Makes the block object at that index active when valueActive is true and hides it otherwise.
    /// </summary>
    public void BlockSpelForTutor(int index, bool valueActive)
    {
        _blocks[index].SetActive(valueActive);
    }
}

/*
 * Drives the computer opponent's turn in a battle. UseItem may heal the opponent once, and only in
 * quest 2, before its shot. AiShot then builds an aimed arrow and hands it to the attack
 * controller. The static flags are shared across calls: runItem is set by UseItem and cleared by
 * AiShot, so only one heal roll can happen per shot. isUsedItem is never cleared here, so the heal
 * happens at most once until other code resets it.
 */
using System;
using UnityEngine;

public class AiController: MonoBehaviour
{
    public static bool isUsedItem = false;

    public static bool runItem = false;

    public static bool isFirstAiTutorShot = true;

    public static int aiQuestNum = 0;

    public static void UseItem()
    {
        // Every condition must pass: no heal used yet, not the tutorial, no roll already made for
        // this shot, and quest number exactly 2.
        if (isUsedItem ||
            AppModel.Instance.GameController.IsTutor ||
            runItem ||
            aiQuestNum != 2)
        {
            return;
        }

        var opponent = AppModel.Instance.GameController.Opponent;

        // An opponent at full health skips the roll without setting runItem, so a later call
        // before the next shot can still roll.
        if (opponent.HitPoints >= opponent.MaxHitPoints)
        {
            return;
        }

        // The integer Range excludes its maximum, so the roll is 0 to 4 and only a 4 passes the
        // check below, a 1 in 5 chance.
        int healRoll = UnityEngine.Random.Range(0, 5);
        // Set before the outcome is known, so a failed roll also blocks further rolls until AiShot
        // clears the flag.
        runItem = true;
        
        if (healRoll > 3)
        {                 
            AppModel.Instance.GameController.Opponent.Healing(40);
            isUsedItem = true;
        }
    }

    public static void AiShot(GameObject arrow, float wind)
    {
        var arrowInfo = GetAiArrowInfo(arrow,wind);
        AppModel.Instance.ControllersManager.AttackController.ShotOpponentArrow(arrowInfo);
        // Clearing runItem here re-arms UseItem for the next turn.
        runItem = false;
    }

    private static ArrowInfo GetAiArrowInfo(GameObject arrow, float wind)
    {
        float start = AppModel.Instance.GameController.OpponentStartPosition.x;
        float end = AppModel.Instance.GameController.PlayerStartPosition.x;
        // Integer Range gives 120 to 149. The value is scaled by GameConstants.SpeedFactor before
        // it is used as launch speed.
        int force = UnityEngine.Random.Range(120, 150);
        bool isTutor = AppModel.Instance.GameController.IsTutor;
        
        float error = 0;
        // Only the very first tutorial shot is perfectly aimed. The flag is cleared at the end of
        // every call, tutorial or not.
        if (isFirstAiTutorShot  && isTutor)
        {
            error = 0;
        }
        else
        {
            switch (aiQuestNum)
            {
                case 0:
                    // Integer Range gives a whole-degree offset from -8 to 7, converted to
                    // radians. For example, -8 becomes about -0.1396 rad.
                    error = UnityEngine.Random.Range(-8, 8) * Mathf.PI / 180.0f;
                    break;
                case 1:
                case 2:
                    // Quests 1 and 2 aim tighter, from -5 to 4 degrees. Any other quest number
                    // leaves the error at 0.
                    error = UnityEngine.Random.Range(-5, 5) * Mathf.PI / 180.0f;
                    break;
            }
        }

        float angle = CalculateAngle(start, end, force * GameConstants.SpeedFactor) + error;
        int damageAmplifier = 1;

        var tripleRoll = UnityEngine.Random.Range(0, 5);
        // Same 1 in 5 roll as the heal: only a 4 gives a triple arrow, and never in the tutorial.
        ArrowType currentArrowType = (tripleRoll > 3 && !AppModel.Instance.GameController.IsTutor) ? ArrowType.TripleArrow : ArrowType.SimpleArrow;
        int damage = GetBaseArrowDamage(currentArrowType);

        // The damage, critical chance and damage range come from AppModel.Instance.PlayerInfo.Bow,
        // not from an opponent-specific source.
        ArrowInfo arrowInfo = new ArrowInfo(false,angle, force * GameConstants.SpeedFactor, currentArrowType, damage, 0, IsCritical(), wind, arrow.transform.position, damageAmplifier);
        isFirstAiTutorShot = false;
        return arrowInfo;
    }

    /// <summary>
    /// Inverts the flat-ground projectile range R = v²·sin(2θ)/g to get θ = asin(R·g/v²)/2, the
    /// lower of the two launch angles that cover the horizontal distance.
    /// </summary>
    private static float CalculateAngle(float begin, float end, float power)
    {
        float distance = Math.Abs(begin - end);
        return (float) Math.Asin(distance * GameConstants.GRAVITATION / (power * power)) / 2;
    }

    private static int GetBaseArrowDamage(ArrowType currentArrowType)
    {
        float coeff = (currentArrowType == ArrowType.TripleArrow) ? GameConstants.TripleArrowFactor : 1;
        return (int)(UnityEngine.Random.Range(AppModel.Instance.PlayerInfo.Bow.MinDamage, AppModel.Instance.PlayerInfo.Bow.MaxDamage + 1) * coeff);
    }

    private static bool IsCritical()
    {
        // Range(0, 100) yields 0 to 99, so CriticalDamageChance acts as a percentage. For example,
        // 25 gives 25 of the 100 outcomes.
        return (UnityEngine.Random.Range(0, 100) < AppModel.Instance.PlayerInfo.Bow.CriticalDamageChance);
    }

}

using UnityEngine;

public static class DamageCalculator
{
    /// <summary>
    /// Hit the Apple: the fixed damage of the body part (a head shot takes all of
    /// GameConstants.ManHpForHitTheApple). Duels: (BaseDamage + AdditionalDamage) x arrow factor x
    /// body-part factor x DamageAmplifier, x CriticalFactor when critical, rounded, minus the
    /// target armour's defence of that part, and at least MinDamage. isPlayer means the target is
    /// the local player; otherwise it is the opponent.
    /// </summary>
    public static int CalculateArrowDamage(LevelType levelType, ArrowInfo arrowInfo, BodyPart bodyPart, bool isPlayer)
    {
        if (levelType == LevelType.HitTheApple)
        {
            return GetHitTheAppleDamage(bodyPart);
        }

        float damage = (arrowInfo.BaseDamage + arrowInfo.AdditionalDamage) * GetArrowFactor(arrowInfo.ArrowType) *
                       GetBodyPartFactor(bodyPart) * arrowInfo.DamageAmplifier;
        if (arrowInfo.IsCritical)
        {
            damage *= GameConstants.CriticalFactor;
        }

        var armour = isPlayer ? AppModel.Instance.PlayerInfo.Armour : AppModel.Instance.GetOpponentByIndex(0).Armour;
        return Mathf.Max(GameConstants.MinDamage, Mathf.RoundToInt(damage) - GetDefence(armour, bodyPart));
    }

    private static int GetHitTheAppleDamage(BodyPart bodyPart)
    {
        switch (bodyPart)
        {
            case BodyPart.Head:
                return GameConstants.HitTheAppleHeadDamage;
            case BodyPart.Corpus:
                return GameConstants.HitTheAppleCorpusDamage;
            default:
                return GameConstants.HitTheAppleLegsDamage;
        }
    }

    /// <summary>
    /// A triple arrow counts 1 here: the shooter already multiplied its BaseDamage by 0.75
    /// (GameConstants.TripleArrowFactor).
    /// </summary>
    private static float GetArrowFactor(ArrowType arrowType)
    {
        switch (arrowType)
        {
            case ArrowType.FireArrow:
                return GameConstants.FireArrowFactor;
            case ArrowType.FrostArrow:
                return GameConstants.FrostArrowFactor;
            case ArrowType.PoisonArrow:
                return GameConstants.PoisonArrowFactor;
            default:
                return GameConstants.SimpleArrowFactor;
        }
    }

    private static float GetBodyPartFactor(BodyPart bodyPart)
    {
        switch (bodyPart)
        {
            case BodyPart.Head:
                return GameConstants.HeadShotFactor;
            case BodyPart.Corpus:
                return GameConstants.CorpusShotFactor;
            default:
                return GameConstants.LegsShotFactor;
        }
    }

    private static int GetDefence(ArmourInfo armour, BodyPart bodyPart)
    {
        switch (bodyPart)
        {
            case BodyPart.Head:
                return armour.HeadDefence;
            case BodyPart.Corpus:
                return armour.BodyDefence;
            default:
                return armour.LegsDefence;
        }
    }
}

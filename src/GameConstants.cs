/*
 * Central game tuning values, tutorial strings and service identifiers. The mutable static fields
 * can be changed at runtime. The const values are compiled into every caller, so changing one
 * requires rebuilding the code that uses it. One helper maps an arrow type to its cooldown.
 */
using UnityEngine;

public static class GameConstants
{
    /// <summary>
    /// Public static and not readonly, so any code can change these values for the rest of the
    /// session.
    /// </summary>
    public static float GRAVITATION = 12.0f;
	public const float ArrowAmplifierDamageValue = 1.5f;
	public static float ArrowPowerFactor = 0.6f;
    public static int MaxArrowCount = 6;
    public static int MaxPower = 150;
    public static float SpeedFactor = 0.3f;
    public static float HeadShotFactor = 1.5f;
    public static float CorpusShotFactor = 1f;
    public static float LegsShotFactor = 0.5f;
	public const float EffectsLifeTime = 5f;
	public const float BloodFountainTime = 1f;
	
	/// <summary>
	/// Fixed damage values for the three body zones, ordered head, corpus, legs.
	/// </summary>
	public const int HitTheAppleHeadDamage = 100;
	public const int HitTheAppleCorpusDamage = 65;
	public const int HitTheAppleLegsDamage = 35;
	
	public const float CameraOffset = 4.0f;
	public const float BackgroundSpeedFactor = 0.005f;
	public const float HitTheAppleCloudsSpeed = -0.001f;
	public const float WindCloudsSpeedFactor = -1000f;
    public const float BackCloudsSpeedFactor = 2.0f;

    public const string DefaultPlayerName = "Guest";
    public const string DefaultBow = "Toy bow";
    public const string DefaultArmour = "Peasant suit";

    public const int MinDamage = 1;
    public const int ManHpForHitTheApple = 100;
    public const int MaxLvl = 40;
    public const int CategoryFactor = 10;
    public const int BaseHp = 100;
    public const float CriticalFactor = 1.5f;

    /// <summary>
    /// Per-arrow multipliers. Simple is the 1.0 baseline, frost is the strongest at 2.0, and triple
    /// is the only one below 1.
    /// </summary>
    public const float SimpleArrowFactor = 1.0f;
    public const float FireArrowFactor = 1.6f;
    public const float FrostArrowFactor = 2.0f;
    public const float PoisonArrowFactor = 1.2f;
    public const float TripleArrowFactor = 0.75f;

    /// <summary>
    /// Cooldowns per special arrow, read through GetArrowCooldownByType.
    /// </summary>
    public const int FireArrowCooldown = 4;
    public const int FrostArrowCooldown = 5;
    public const int PoisonArrowCooldown = 2;
    public const int TripleArrowCooldown = 1;

    public const int FireBlast = 3;
    public const float FrozenEffectLifetime = 3f;

    public const int TIME_ADD_ENERGY = 5;
    public const int TIME_FOR_TURN = 15;

    /// <summary>
    /// Nineteen display names. Readonly protects only the array reference, so elements can still be
    /// overwritten.
    /// </summary>
    public static readonly string[] BOT_NAMES = {"Alexey1995", "FrankTaylor", "Tommy_skill", "fa1c0n", "Assasin77", "_master_", "victor_90", "killaaah", "muhhhahaha", "Mohamad1",
                                            "cheataar", "Epic", "Ex6TenZ", "device", "olofmeister", "kennyS", "ololoshka", "ZzZ", "John Smith"};
	public const string AI_NAME = "Comp";

    /// <summary>
    /// Maps an arrow type to its cooldown. For example, FrostArrow returns 5 and PoisonArrow
    /// returns 2. Any type not listed, including TripleArrow itself, falls to the default and
    /// returns TripleArrowCooldown, which is 1.
    /// </summary>
    public static int GetArrowCooldownByType(ArrowType arrowType)
    {
        switch (arrowType)
        {
            case ArrowType.PoisonArrow:
                return GameConstants.PoisonArrowCooldown;
            case ArrowType.FireArrow:
                return GameConstants.FireArrowCooldown;
            case ArrowType.FrostArrow:
                return GameConstants.FrostArrowCooldown;
            case ArrowType.TripleArrow:
                return GameConstants.TripleArrowCooldown;
            default:
                return GameConstants.TripleArrowCooldown;
        }
    }

    public const string IAP_GOOGLE_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    /// <summary>
    /// Tutorial battle prompts, listed in the order of their numeric suffixes.
    /// </summary>
    public const string TutorTextBattle1 = "First select Simple Arrow";
    public const string TutorTextBattle2 = "Slide here to shoot";
    public const string TutorTextBattle3 = "Use heal potion";

    /// <summary>
    /// Tutorial menu prompts, numbered like the battle prompts.
    /// </summary>
    public const string TutorTextMenu1 = "Go to shop";
    public const string TutorTextMenu2 = "Select bows at menu";
    public const string TutorTextMenu3 = "Equip your first bow";

    public const string ADMOB_BANNER_ID_ANDROID = "YOUR_ADMOB_BANNER_ID_ANDROID";
	public const string ADMOB_INTERSTITIAL_ID_IOS = "YOUR_ADMOB_INTERSTITIAL_ID_IOS";
	public const string FLURRY_ANDROID_ID = "YOUR_FLURRY_ANDROID_ID";
	/// <summary>
	/// The interstitial IDs in this group are passed to AdMob.requestInterstital by
	/// ResultMenuController, Android first and iOS second.
	/// </summary>
	public const string CB_ANDROID_ID = "YOUR_CHARTBOOST_APP_ID";
	public const string CB_ANDROID_SIGNATURE = "YOUR_CHARTBOOST_APP_SIGNATURE";
	public const string ADMOB_INTERSTITIAL_ID_ANDROID = "YOUR_ADMOB_INTERSTITIAL_ID_ANDROID";
	public const string APPODEAL_ID = "YOUR_APPODEAL_APP_KEY";
	public const string ADCOLONY_ID = "YOUR_ADCOLONY_APP_ID";
	public const string ADCOLONY_ZONE_ID = "YOUR_ADCOLONY_ZONE_ID";

	/// <summary>
	/// Store name string, held in one place so callers share the same value.
	/// </summary>
	public const string STORE_NAME = "google";

	public const string FLURRY_IOS_ID = "YOUR_FLURRY_IOS_ID";

	public const string PLAYFAB_TITLE_ID = "YOUR_PLAYFAB_TITLE_ID";
	public const string PLAYFAB_SECRET_KEY = "YOUR_PLAYFAB_SECRET_KEY";
}

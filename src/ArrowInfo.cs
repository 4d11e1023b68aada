/*
 * Holds the parameters of a single arrow shot and converts them to and from a JSON string through
 * MiniJSON. ToString puts each value in a string-keyed dictionary, and FromJson reads the same
 * keys back. Float values travel as invariant round-trip text, integers as JSON numbers and the
 * flag as a JSON boolean. IsPlayerArrow is not written, so every deserialized arrow comes back
 * with it set to false.
 */
using MiniJSON;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ArrowInfo
{
    public ArrowInfo(bool isPlayerArrow, float angle, float power, ArrowType arrowType, int baseDamage,
        int additionalDamage, bool isCritical, float wind, Vector3 startPosition, float damageAmplifier)
    {
        IsPlayerArrow = isPlayerArrow;
        Angle = angle;
        Power = power;
        ArrowType = arrowType;
        BaseDamage = baseDamage;
        AdditionalDamage = additionalDamage;
        IsCritical = isCritical;
        Wind = wind;
        DamageAmplifier = damageAmplifier;
        // The Z component is dropped and set to 0, so the stored start position always lies in the
        // z = 0 plane.
        StartPosition = new Vector3(startPosition.x, startPosition.y, 0);
    }

    public float Wind { get; private set; }
    public float Angle { get; private set; }
    public float Power { get; private set; }
    public ArrowType ArrowType { get; private set; }
    public int BaseDamage { get; private set; }
    public int AdditionalDamage { get; private set; }
    public bool IsCritical { get; private set; }
    public Vector3 StartPosition { get; private set; }
    public float DamageAmplifier { get; private set; }
    /// <summary>
    /// This is the only property with a public setter, so callers can change it after construction,
    /// for example after FromJson.
    /// </summary>
    public bool IsPlayerArrow { get; set; }

    public override string ToString()
    {
        // Floats and the start position are stored as invariant round-trip strings, so FromJson must
        // read them back with invariant float.Parse and MathUtils.GetVector3.
        var dictionary = new Dictionary<string, object>
        {
            {"wind", Wind.ToString("R", CultureInfo.InvariantCulture)},
            {"angle", Angle.ToString("R", CultureInfo.InvariantCulture)},
            {"power", Power.ToString("R", CultureInfo.InvariantCulture)},
            {"arrowType", ArrowType},
            {"baseDamage", BaseDamage},
            {"additionalDamage", AdditionalDamage},
            {"isCritical", IsCritical},
            {"startPosition", string.Format(CultureInfo.InvariantCulture, "({0:R}, {1:R}, {2:R})", StartPosition.x, StartPosition.y, StartPosition.z)},
            {"damageAmplifier", DamageAmplifier.ToString("R", CultureInfo.InvariantCulture)}
        };

        return Json.Serialize(dictionary);
    }

    public static ArrowInfo FromJson(string json)
    {
        // A missing key makes the indexers below throw, and a value of the wrong type makes the
        // casts throw.
        var dictionary = Json.Deserialize(json) as IDictionary<string, object>;
        var wind = float.Parse((string) dictionary["wind"], CultureInfo.InvariantCulture);
        var angle = float.Parse((string) dictionary["angle"], CultureInfo.InvariantCulture);
        var power = float.Parse((string) dictionary["power"], CultureInfo.InvariantCulture);
        var arrowType = (ArrowType) System.Enum.Parse(typeof(ArrowType), (string) dictionary["arrowType"]);
        // MiniJSON returns whole numbers as long, so the value is unboxed as long before it is
        // narrowed to int.
        var baseDamage = (int) (long) dictionary["baseDamage"];
        var additionalDamage = (int) (long) dictionary["additionalDamage"];
        var isCritical = (bool) dictionary["isCritical"];
        var startPosition = MathUtils.GetVector3((string) dictionary["startPosition"]);
        var damageAmplifier = float.Parse((string) dictionary["damageAmplifier"], CultureInfo.InvariantCulture);
        // The first argument is false because the player flag is not among the serialized keys.
        return new ArrowInfo(false, angle, power, arrowType, baseDamage, additionalDamage, isCritical, wind,
            startPosition, damageAmplifier);
    }
}

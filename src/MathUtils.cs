/*
 * Parses Vector3 text back into vectors in the same way under every device number locale.
 */
using System.Globalization;
using UnityEngine;

public static class MathUtils
{
    /// <summary>
    /// Parses the text of Vector3.ToString(), such as "(1.5, -2.0, 0.0)".
    /// </summary>
    public static Vector3 GetVector3(string value)
    {
        // Trimming "(1.5, -2.0, 0.0)" leaves "1.5, -2.0, 0.0"; float.Parse accepts each part's
        // leading space.
        var parts = value.Trim('(', ')', ' ').Split(',');
        return new Vector3(
            float.Parse(parts[0], CultureInfo.InvariantCulture),
            float.Parse(parts[1], CultureInfo.InvariantCulture),
            float.Parse(parts[2], CultureInfo.InvariantCulture));
    }
}

using UnityEngine;

/// <summary>
/// A label drawn twice: the text over its shadow.
/// </summary>
public class ShadowTextController : MonoBehaviour
{
    [SerializeField] private tk2dTextMesh _text;
    [SerializeField] private tk2dTextMesh _shadow;

    /// <summary>
    /// A given value is appended to the text.
    /// </summary>
    public void SetText(string text, float? value = null)
    {
        if (value.HasValue)
        {
            text += value.Value;
        }
        _text.text = text;
        _shadow.text = text;
    }

    /// <summary>
    /// Tints the text when isMainText is set, otherwise its shadow.
    /// </summary>
    public void SetTextColor(Color color, bool isMainText)
    {
        if (isMainText)
        {
            _text.color = color;
        }
        else
        {
            _shadow.color = color;
        }
    }
}

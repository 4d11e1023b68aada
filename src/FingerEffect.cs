using UnityEngine;

/// <summary>
/// Tutorial pointing finger over what the player should tap next. Play shows it and Close hides it;
/// both may be called again and again, and the object is never destroyed.
/// </summary>
public class FingerEffect : MonoBehaviour
{
    public void Play()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}

using UnityEngine;

/// <summary>
/// Tutorial aiming hint: the drag that charges a shot. Play shows it and Close hides it; both may
/// be called again and again, and the object is never destroyed.
/// </summary>
public class BattleTutorEffect2 : MonoBehaviour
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

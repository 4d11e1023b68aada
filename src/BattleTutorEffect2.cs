using UnityEngine;

/// <summary>
/// Tutorial aiming hint: Play shows a finger sliding left from its place again and again, the drag
/// that charges a shot; Close hides it. Both may be called again and again; the object is never
/// destroyed.
/// </summary>
public class BattleTutorEffect2 : MonoBehaviour
{
    private const float SlideDistance = 2f;
    private const float SlideTime = 1.5f;

    private Vector3 _basePosition;
    private bool _hasBasePosition;
    private float _timer;

    private void Awake()
    {
        _basePosition = transform.localPosition;
        _hasBasePosition = true;
    }

    public void Play()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        // An object that never woke up has not moved, and keeps its place.
        if (_hasBasePosition)
        {
            _timer = 0;
            transform.localPosition = _basePosition;
        }
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // Slides SlideDistance to the left over SlideTime, then starts again from the base position.
        _timer = (_timer + Time.deltaTime) % SlideTime;
        transform.localPosition = _basePosition - new Vector3(SlideDistance * _timer / SlideTime, 0, 0);
    }
}

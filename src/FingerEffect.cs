using UnityEngine;

/// <summary>
/// Tutorial pointing finger: Play shows it bobbing up and down over what it points at, Close hides
/// it. Both may be called again and again; the object is never destroyed.
/// </summary>
public class FingerEffect : MonoBehaviour
{
    private const float BobHeight = 0.5f;
    private const float BobPeriod = 1f;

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
        // Goes from the base position up BobHeight and back once per BobPeriod.
        _timer += Time.deltaTime;
        var offset = (1 - Mathf.Cos(_timer * 2 * Mathf.PI / BobPeriod)) / 2 * BobHeight;
        transform.localPosition = _basePosition + new Vector3(0, offset, 0);
    }
}

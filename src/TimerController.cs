/*
 * Counts down each frame from the time given to SetTimer, shows it on an optional label, and calls
 * an optional callback once when it reaches zero. Hit-the-Apple shows hundredths on a smaller
 * label, while other modes show whole seconds. SetTimer reads GameType from GameController, so the
 * game type must already be set.
 */
using UnityEngine;
using System;

public class TimerController : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh _timerLabel;

    private float _currentTime;
    private Action _callback;
    private bool _isStarted;
    private LevelType _levelType;

    public bool IsStarted { get { return _isStarted; } }

    public int GetRoundTime()
    {
        return (int)_currentTime;
    }

    public void SetTimer(int time, Action callback = null)
    {
        _currentTime = time;
        _callback = callback;

        if (_timerLabel != null)
        {
            _timerLabel.text = ((int)_currentTime).ToString();
        }
        _isStarted = true;

        _levelType = AppModel.Instance.GameController.GameType;

        if (_levelType == LevelType.HitTheApple && _timerLabel != null)
        {
            _timerLabel.scale = 0.75f * Vector3.one;
        }
    }

    public void Stop()
    {
        _isStarted = false;
    }

    /// <summary>
    /// Stopping on disable keeps the timer from resuming when the object is enabled again.
    /// </summary>
    private void OnDisable()
    {
        Stop();
    }

    private void Update()
    {
        if (!_isStarted)
        {
            return;
        }

        _currentTime = Mathf.Max(0, _currentTime - Time.deltaTime);

        if (_timerLabel != null)
        {
            if (_levelType == LevelType.HitTheApple)
            {
                _timerLabel.text = GetFormatDecimalTimer(_currentTime);
            }
            else
            {
                _timerLabel.text = ((int)_currentTime).ToString();
            }
        }

        if (_currentTime <= 0)
        {
            if (_callback != null)
            {
                _callback();
            }
            _isStarted = false;
        }
    }

    /// <summary>
    /// Splits the seconds into whole seconds and hundredths, so 3.456 becomes "3:45".
    /// </summary>
    private string GetFormatDecimalTimer(float time)
    {
        int integerPart = (int)time;
        float decimalPart = time - (integerPart);
        int hundredths = (int)(decimalPart * 100);
        
        return String.Format("{0}:{1}", integerPart, hundredths);
    }
    /// <summary>
    /// Remaining time in hundredths, so 2.5 seconds left scores 250.
    /// </summary>
    public int GetTimerScore()
    {
        return (int)(_currentTime * 100);
    }
}

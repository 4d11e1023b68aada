/*
 * Floating score popup. Initialize sets the text and colour and starts the animation; after that,
 * Update fades the text and optional icon each frame until fully transparent, invokes the callback
 * and destroys its own GameObject. Nothing fades before Initialize is called.
 */
using System;
using UnityEngine;

public class PointsController : MonoBehaviour
{
    private const float FadeSpeed = 0.007f;

    [SerializeField]
    private Animation _animation;

    [SerializeField]
    private tk2dTextMesh _points;

    [SerializeField]
    private tk2dSprite _icon;

    private float _fadeSpeedFactor;

    private Action _callback;

    private bool _initialized;

    public void Initialize(int points, string additionalText = null, bool isCritical = false, bool changeColor = true, float fadeSpeedFactor = 1, Action callback = null)
    {
        _callback = callback;
        _fadeSpeedFactor = fadeSpeedFactor;

        var pointsSign = points > 0 ? "+" : string.Empty;
        var pointsValue = points.ToString();

        if (AppModel.Instance.GameController != null)
        {
            // Critical hits get a "Critical!" line above the number except in HitTheApple levels;
            // additionalText goes before that and the sign before everything, so 5 with text "x"
            // shows "+x5".
            pointsValue = isCritical && AppModel.Instance.GameController.GameType != LevelType.HitTheApple ? "Critical!\n" + pointsValue : points.ToString();

            if (additionalText != null)
            {
                pointsValue = additionalText + pointsValue;
            }
        }

        // Negative points show red and zero or positive points green, unless changeColor is false.
        _points.color = changeColor ? (points < 0 ? Color.red : Color.green) : Color.white;
        _points.text = pointsSign + pointsValue;

        _animation.Play();
        _initialized = true;
    }

    private void Update()
    {
        if (!_initialized)
        {
            return;
        }

        // Alpha drops by a fixed step per frame, not per second, so the fade time depends on frame
        // rate: from alpha 1 at factor 1 it takes about 143 frames.
        _points.color = new Color(_points.color.r, _points.color.g, _points.color.b, _points.color.a - (FadeSpeed * _fadeSpeedFactor));

        if (_icon != null)
        {
            _icon.color = new Color(1, 1, 1, _points.color.a - (FadeSpeed * _fadeSpeedFactor));

        }

        if (_points.color.a <= 0)
        {
            if (_callback != null)
            {
                _callback();
            }

        Destroy(gameObject);
        }
    }
}

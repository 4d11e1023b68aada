/*
 * Moves this object from a start transform to a target at a fixed speed, raises onUpEffectComplete
 * on arrival and then deactivates itself. Because OnEnable resets the position, enabling the
 * object again replays the movement.
 */
using UnityEngine;
using System;

public class UpEffect : MonoBehaviour
{
    [SerializeField]
    private Transform _startPoint;

    [SerializeField]
    private Transform _targetPoint;

    [SerializeField]
    private float _speed;
    public Action onUpEffectComplete;

    private void OnEnable()
    {
        transform.position = _startPoint.position;
    }

    private void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, _targetPoint.position, _speed * Time.deltaTime);

        // MoveTowards lands exactly on the target once it is within one step, so this equality
        // check does trigger.
        if (transform.position == _targetPoint.position)
        {
            OnUpEffectComplete();
            gameObject.SetActive(false);
        }
    }
    public void OnUpEffectComplete()
    {
        if (onUpEffectComplete == null)
        {
            return;
        }

        onUpEffectComplete();
    }
}

/*
 * A hittable obstacle that carries a type and hit points. Once its hit points reach zero, it
 * spawns an optional effect and destroys its parent object.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    [SerializeField] private bool _isIndestructible;
    [SerializeField] private int _hitPoints;
    [SerializeField] private GameObject _onDestroyEffect;
    [SerializeField] private ObstacleType _type;

    public ObstacleType Type
    {
        get
        {
            return _type;
        }
    }

    public void Hit(int damage)
    {
        if (!_isIndestructible)
        {
            // Clamped at zero. For example, 10 points hit for 15 gives 0, which triggers
            // destruction instead of going negative.
            _hitPoints = Mathf.Max(0, _hitPoints - damage);
            if (_hitPoints == 0)
            {
                if (_onDestroyEffect != null)
                {
                    Instantiate(_onDestroyEffect, transform.position, Quaternion.identity);
                }

                // Destroys the parent, so the obstacle must have a parent transform. Without one,
                // this throws.
                Destroy(transform.parent.gameObject);
            }
        }
    }
}

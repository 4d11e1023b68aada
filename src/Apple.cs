/*
 * Gives an apple object a kinematic, gravity-free Rigidbody that becomes a falling physics body
 * once the linked character is dead. A wall hit removes the body and freezes the apple in place.
 * An arrow-layer hit makes LateUpdate hold the rotation stored in SavedLocalRotation every frame.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class Apple : MonoBehaviour
{
    [SerializeField] private Character _character;
    [SerializeField] private Rigidbody _rigidbody;

    public bool IsWallCollision { get; set; }

    private Vector3 _positionCollision;

    public Rigidbody AppleRigidbody
    {
        get
        {
            return _rigidbody;
        }
    }

    public Vector3 SavedLocalPos
    {
        get;
        set;
    }

	public Quaternion SavedLocalRotation
	{
		get;
		set;
	}

    public bool IsArrowCollision
    {
        get;
        set;
    }

    private void Awake()
    {
        // The serialized reference is replaced by a newly added Rigidbody, so the one assigned in
        // the Inspector is not what the rest of the class drives.
        _rigidbody = gameObject.AddComponent<Rigidbody>();
        _rigidbody.isKinematic = true;
        _rigidbody.useGravity = false;
    }

    private void Update()
    {
        // The null check stops this from touching the body after a wall collision has destroyed
        // it.
        if (_character.IsDead && _rigidbody != null)
        {
            _rigidbody.isKinematic = false;
            _rigidbody.useGravity = true;
            _rigidbody.angularDrag = 5;
            _rigidbody.mass = 20f;
        }
    }

    private void LateUpdate()
    {
        if (IsArrowCollision)
        {
            // LateUpdate runs after the frame's other updates, so this overrides any rotation they
            // applied.
            transform.localRotation = SavedLocalRotation;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        var obst = collision.gameObject.GetComponent<Obstacle>();

        // Wall hits switch the body to kinematic before destroying it, so it does not move for the
        // rest of that frame.
        if (obst != null && obst.Type == ObstacleType.Wall)
        {
            IsWallCollision = true;
            _rigidbody.isKinematic = true;
            Object.Destroy(_rigidbody);
        }

        // Layer 13 is checked independently of the wall test, so one contact can set both flags.
        if (collision.gameObject.layer == 13)
        {
            IsArrowCollision = true;
        }
    }
}

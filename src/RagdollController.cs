/*
 * Pushes a ragdoll's head, corpus or legs rigidbody when it is hit. Smash maps the hit BodyPart to
 * one of the three bodies and applies force by arrow kind, while LightningHit drives the head
 * straight down.
 */
using UnityEngine;

public class RagdollController : MonoBehaviour
{
    private const float Force = 5000;

    [SerializeField]
    private Rigidbody _head;

    [SerializeField]
    private Rigidbody _corpus;

    [SerializeField]
    private Rigidbody _legs;

    /// <summary>
    /// forceFactor scales the push that the hit body part gets.
    /// </summary>
    public void Smash(BodyPart bodyPart, ArrowType arrowType, Vector3 arrowEndPosition, float forceFactor = 1)
    {
        var rigidbody = GetBodyPartRigidbody(bodyPart);
        AddForceByArrow(rigidbody, arrowType, arrowEndPosition, forceFactor);
    }

    public void LightningHit()
    {
        _head.AddForce(0, -50000, 0);
    }

    private void AddForceByArrow(Rigidbody body, ArrowType arrowType, Vector3 arrowEndPosition, float forceFactor = 1)
    {
        // Fire arrows push outward from where the arrow ended, with 50000 times forceFactor within
        // radius 10; other arrows push along +X with 5000 times forceFactor, so factor 2 gives
        // 10000.
        if (arrowType == ArrowType.FireArrow)
        {
            body.AddExplosionForce(50000 * forceFactor, arrowEndPosition, 10);
        }
        else
        {
            body.AddForce(Force * forceFactor, 0, 0);
        }
    }

    private Rigidbody GetBodyPartRigidbody(BodyPart bodyPart)
    {
        switch (bodyPart)
        {
            case BodyPart.Head:
                return _head;
            case BodyPart.Legs:
                return _legs;
            // Any part other than Head or Legs, including BodyPart values added later, hits the
            // corpus.
            default:
                return _corpus;
        }
    }

    private void OnEnable()
    {
    }
}

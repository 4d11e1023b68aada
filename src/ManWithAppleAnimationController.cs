/*
 * Plays this character's hit animation for the struck body part, and a single death animation for
 * any part.
 */
using UnityEngine;


public class ManWithAppleAnimationController : CharacterAnimationController
{

    /// <summary>
    /// Body parts other than Head, Corpus and Legs play nothing.
    /// </summary>
    public override void Hit(BodyPart bodyPart)
    {
        switch (bodyPart)
        {
            case BodyPart.Head:
                Animator.Play("Hit_head");
                break;
            case BodyPart.Corpus:
                Animator.Play("Hit_corpus");
                break;
            case BodyPart.Legs:
                Animator.Play("Hit_legs");
                break;
        }
    }

    /// <summary>
    /// The bodyPart argument is ignored here.
    /// </summary>
    public override void Death(BodyPart bodyPart)
    {
        Debug.Log("Death Play");
        Animator.Play("Death");
    }

}

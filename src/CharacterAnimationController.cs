/*
 * Base for character animation: holds the Animator and requires hit and death reactions per body
 * part.
 */
using UnityEngine;

public abstract class CharacterAnimationController : MonoBehaviour
{
	[SerializeField] protected Animator Animator;

	public abstract void Hit(BodyPart bodyPart);
	public abstract void Death(BodyPart bodyPart);
}

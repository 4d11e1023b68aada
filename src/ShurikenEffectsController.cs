/*
 * Simulate starts every particle system in the serialized list at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShurikenEffectsController : MonoBehaviour
{
	[SerializeField]
	private List<ParticleSystem> _effects;

	public void Simulate()
	{
		foreach (var effect in _effects)
		{
			effect.Play();
		}
	}
}

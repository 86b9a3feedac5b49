using UnityEngine;

namespace Combat
{
	/// <summary>
	/// On a combat background: plays its particles for the decisive blow of a boss fight.
	/// </summary>
	public class CombatBackgroundFx : MonoBehaviour
	{
		public void PlayParticles()
		{
			foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
			{
				particles.Play();
			}
		}
	}
}

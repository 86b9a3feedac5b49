/*
 * Describes one projectile type: its impact, its animation, the impact particle and that
 * particle's scale, and its hit sounds. The constructor leaves SoundIds null; AddSounds fills it
 * and returns the same instance, so table entries can chain it.
 */
using TorsaRen;
using static TorsaRen.Projectile;

namespace Training
{
	public class ProjDataStru
	{
		public ProjId Type { get; private set; }

		public string[] SoundIds { get; private set; }

		public Impact Impact { get; private set; }
		public Animation Anim { get; private set; }
		public ParticleId Impactparticles { get; private set; }
		public float ParticlesScale { get; private set; }


		public ProjDataStru(ProjId type, ParticleId impactparticles, float particlesScale, Impact impact, Animation anim)
		{
			Type = type;
            Impact = impact;
            Anim = anim;
			Impactparticles = impactparticles;
			ParticlesScale = particlesScale;
		}

		public ProjDataStru AddSounds(params string[] sfx)
		{
			// Stores the given array itself and replaces any sounds set before.
			SoundIds = sfx;
			return this;
		}
	}
}

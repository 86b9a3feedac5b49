using UnityEngine;

/// <summary>
/// ParticleSystem extensions, returning the system for chaining. In the global namespace so
/// every file sees them.
/// </summary>
public static class SGExtParticleSystem
{
	/// <summary>Sets the local scale of the system's transform, which scales its particles.</summary>
	public static ParticleSystem SetScale(this ParticleSystem ps, Vector3 scale)
	{
		ps.transform.localScale = scale;
		return ps;
	}

	public static ParticleSystem SetScale(this ParticleSystem ps, float scale) => ps.SetScale(Vector3.one * scale);

	public static ParticleSystem SetSimulationSpeed(this ParticleSystem ps, float speed)
	{
		var main = ps.main;
		main.simulationSpeed = speed;
		return ps;
	}
}

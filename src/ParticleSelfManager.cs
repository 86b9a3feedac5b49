using UnityEngine;
using DG.Tweening;
using TorsaRen;

/// <summary>
/// Should be added to all particle systems gameObject which have the standard behaviour to die after their lifetime.
/// Keeps the particle scale of awake in ScaleOrigin. Will also destroy (or disable) object after the particle has played.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class ParticleSelfManager : MonoBehaviour {

	[SerializeField] private bool CheckLayer;
	[SerializeField] private int nbMax = 1;
	/// <summary>
	/// A destroyed instance stays in the Particles pool list as a destroyed object, so pooled
	/// prefabs should keep this true.
	/// </summary>
	[SerializeField] private bool onlyDeactivate = true;
	public int NbMax
	{
		get { return nbMax; }
	}

	public Vector3 ScaleOrigin { get; private set; }


	private ParticleSystem particle;


	private void Awake() {
		particle = GetComponent<ParticleSystem>();
		// Recorded once, at the first Awake, before any Play rescales it.
		ScaleOrigin = transform.localScale;

		if (SGDebug.DebugOn)
		{
			ParticleSelfManager[] ps = GetComponentsInChildren<ParticleSelfManager>(true);
			// Length includes this component itself, so more than 1 means one manager is nested
			// inside another.
			if (ps != null && ps.Length > 1)
				ps.Log("ParticleSelfManager shouldn't be included in another ParticleSelfManager", true);
		}

		if (CheckLayer)
		{
			Debug.Log("----- Check layers of " + name);
			var partis = GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem part in partis)
			{
				Debug.Log(part.GetComponent<Renderer>().sortingLayerName);
			}
		}
	}

	/// <summary>
	/// IsAlive also counts children, so the object ends only when all subsystems are done.
	/// </summary>
	private void FixedUpdate()
	{
		if (!particle.IsAlive())
		{
			if (onlyDeactivate)
				gameObject.SetActive(false);
			else
				Destroy(gameObject);
		}
	}

}

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TorsaRen
{
	/// <summary>
	/// Class to manage particles. Each type can have it's own configuration.
	/// The id should be set in the Resource file in Particles/.
	/// </summary>
	public class Particles : SGBehaviour
	{
		public const string ResourcesPath = "Particles/";

		private static Particles instance;
		/// <summary>
		/// Static, so one pool is shared by all scenes. The last Particles to wake replaces it and
		/// becomes the parent of new instances.
		/// </summary>
		private static Dictionary<ParticleId, List<ParticleSelfManager>> particlesPool = null;
		
		protected override void Awake()
		{
			base.Awake();
			instance = this;
			
			// All particles instantiated with a maximum
			particlesPool = new Dictionary<ParticleId, List<ParticleSelfManager>>();
			// Every enum value except NONE needs a prefab at Resources/Particles/<id>. A missing
			// prefab leaves an empty list.
			foreach (ParticleId id in SGUtils.EnumToArray<ParticleId>())
			{
				if (id == ParticleId.None)
					continue;
				
				particlesPool.Add(id, new List<ParticleSelfManager>());
				ParticleSelfManager particle = Resources.Load<ParticleSelfManager>(ResourcesPath + id);
				
				if (particle == null)
				{
					Debug.LogWarning("No particles named " + id + " was found in Resources/" + ResourcesPath);
					continue;
				}

				for (int i = 0; i < particle.NbMax; i++)
				{
					ParticleSelfManager ps = Instantiate(particle); // Instantiate a new particle
					particlesPool[id].Add(ps); // Add it to the list of available
					ps.transform.SetParent(instance.transform); // Set the parent to create big trashy particles holders
				}
			}

			// Subscribed on every Awake and never removed, so a second Particles instance adds a
			// second handler.
			SceneManager.sceneLoaded += onSceneLoaded;
		}

		/// <summary>
		/// Search an available ParticleSystem of this type
		/// </summary>
		private static ParticleSelfManager getAvailableParticle(ParticleId id)
		{
			// Search available particles
			foreach (ParticleSelfManager ps in particlesPool[id])
			{
				if (!ps.gameObject.activeSelf) 
					return ps;
			}
			
			// If we didn't find any available, we create a new one
			ParticleSelfManager particle = Instantiate(Resources.Load<ParticleSelfManager>(ResourcesPath + id));
			particlesPool[id].Add(particle);
			particle.transform.SetParent(instance.transform);
			Debug.LogWarning("Not enough " + id + " particles. Increase the pool size.");
			return particle;
		}

		/// <summary>
		/// Get the first Particle of ID
		/// </summary>
		public static ParticleSystem Get(ParticleId id)
		{
			// Returns a pooled instance without activating it, for reading its settings.
			if (!particlesPool.ContainsKey(id) || particlesPool[id] == null || particlesPool[id].Count == 0)
				return null;

			return particlesPool[id][0].GetComponent<ParticleSystem>();
		}

		/// <summary>
		/// Log the number of particles for each id
		/// </summary>
		public static void Log()
		{
			string s = string.Empty;
			foreach (var item in particlesPool)
			{
				s += item.Key + " x " + item.Value.Count + "\n";
			}
			// Logged as an error so it shows even when other log levels are filtered.
			Debug.LogError(s);
		}

		//--------------------------------------------------------------

		/// <summary>
		/// Use it to stop all particles in scene
		/// </summary>
		private void onSceneLoaded(Scene arg0, LoadSceneMode arg1)
		{
			foreach (List<ParticleSelfManager> parts in particlesPool.Values)
			{
				foreach(ParticleSelfManager p in parts)
				{
					// Only deactivates. Pooled instances belong to the manager and are not
					// destroyed.
					if(p.gameObject.activeInHierarchy)
						p.gameObject.SetActive(false);
				}	
			}
		}

		/// <summary>
		/// Play a particle and send back its reference
		/// </summary>
		public static ParticleSystem Play(ParticleId id, Vector3 pos, float delay = 0f, string layer = "", bool overrideLayer = false)
		{
			if (id == ParticleId.None)
				return null;
			
			GameObject instance = getAvailableParticle(id).gameObject;
			var ps = instance.GetComponent<ParticleSystem>();
			
			// Activating the object makes it pass the activeSelf test, so it is no longer handed
			// out as free.
			instance.SetActive(true);
			instance.transform.position = pos;
			// Restores the prefab scale recorded in the instance's Awake, so earlier scaling does
			// not carry over.
			SGExtParticleSystem.SetScale(ps, instance.GetComponent<ParticleSelfManager>().ScaleOrigin);
			
			// Delay and layering
			var partis = instance.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem part in partis)
			{
				var main = part.main;
				// Set before Play() below, which starts with this delay.
				main.startDelay = delay;
				var renderer = part.GetComponent<Renderer>();
				// Renderers already on a layer whose name starts with "particles" keep it unless
				// overrideLayer is set. An empty layer means "particles1".
				if (!renderer.sortingLayerName.StartsWith("particles")
				    || overrideLayer)
					renderer.sortingLayerName = layer != string.Empty ? layer : "particles1";
			}
			ps.Play();
			
			return ps;
		}
	}
}

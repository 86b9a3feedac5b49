using System;
using System.Collections.Generic;
using UnityEngine;

namespace Combat
{
	/// <summary>
	/// The status effects prefab: for each StatusId, a child particle system named after it and one
	/// named after it plus "Start" (what StatusManager looks up). Above holds the renderers drawn
	/// above the fighter.
	/// </summary>
	public class StatusGfx : MonoBehaviour
	{
		private static readonly StatusId[] aboveIds = { StatusId.Confused, StatusId.Poison, StatusId.Stun };

		public Renderer[] Above;

		/// <summary>
		/// Adds the children the prefab would hold when they are missing.
		/// </summary>
		private void Awake()
		{
			List<Renderer> above = new List<Renderer>();
			foreach (StatusId id in Enum.GetValues(typeof(StatusId)))
			{
				foreach (string childName in new[] { id.ToString(), id + "Start" })
				{
					Transform child = transform.Find(childName);
					if (child == null)
					{
						child = new GameObject(childName).transform;
						child.SetParent(transform);
						child.gameObject.AddComponent<ParticleSystem>();
					}
					Renderer renderer = child.GetComponent<Renderer>();
					if (renderer != null && Array.IndexOf(aboveIds, id) >= 0)
					{
						above.Add(renderer);
					}
				}
			}
			if (Above == null || Above.Length == 0)
			{
				Above = above.ToArray();
			}
		}
	}
}

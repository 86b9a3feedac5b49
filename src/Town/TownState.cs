/*
 * Tracks an unlocked flag per building, keyed by the string form of its scene id, and raises
 * BuildingUnlocked the first time a building is unlocked. DefaultState builds a new dictionary
 * with every building locked on each read, and State must be assigned before Get or Unlock. Get
 * and Unlock index State directly, so an id missing from it throws KeyNotFoundException.
 */
using System.Collections.Generic;
using TorsaRen;

namespace Town
{
	public class TownState
	{

		public delegate void BuildingHandler(ScenesId id);

		public Dictionary<string, bool> State { get; set; }

		public Dictionary<string, bool> DefaultState
		{
			get
			{
				return new Dictionary<string, bool>
				{
					{ ScenesId.Blacksmith.Str(), false},
					{ ScenesId.Home.Str(), false},
					{ ScenesId.None.Str(), false},
					{ ScenesId.Map.Str(), false},
					{ ScenesId.Market.Str(), false},
					{ ScenesId.Museum.Str(), false},
					{ ScenesId.PetsGarden.Str(), false},
					{ ScenesId.Tavern.Str(), false},
					{ ScenesId.Training.Str(), false},
				};
			}
		} 

		/// <summary>
		/// Sets every building in the default list to unlocked without raising BuildingUnlocked.
		/// </summary>
		public void DebugUnlock()
		{
			State[ScenesId.Blacksmith.Str()] = true;
			State[ScenesId.Home.Str()] = true;
			State[ScenesId.None.Str()] = true;
			State[ScenesId.Map.Str()] = true;
			State[ScenesId.Market.Str()] = true;
			State[ScenesId.Museum.Str()] = true;
			State[ScenesId.PetsGarden.Str()] = true;
			State[ScenesId.Tavern.Str()] = true;
			State[ScenesId.Training.Str()] = true;
		}

		public bool Get(ScenesId id)
		{
			return State[id.Str()];
		}

		public void Unlock(ScenesId id)
		{
			// Only a change from locked to unlocked raises the event; unlocking a building that is
			// already unlocked does nothing.
			if (!State[id.Str()])
			{
				State[id.Str()] = true;
				if (BuildingUnlocked != null) BuildingUnlocked(id);
			}
		}

		public event BuildingHandler BuildingUnlocked;
	}
}

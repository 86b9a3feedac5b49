/*
 * Holds the hero's main stat values in a string-keyed dictionary, along with spare stat points,
 * and exposes the most recently constructed instance statically. Stats must be assigned before any
 * lookup, since every read and write indexes it directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Hero
{
    public class HeroState
	{
        public static HeroState Instance
        {
            get; private set;
        }
		HeroState()
        {
            Instance = this;
        }

		public static string Name{get;set;}
		public string DefaultName { get { return "Player"; } }

		public int StatsPoints{get;set;}
		public int DefaultStatsPoints { get { return 0; } }

		public Dictionary<string,int> Stats{get;set;}
		public Dictionary<string,int> DefaultStats { get { return new Dictionary<string,int>() {
			{"Melee",5},
			{"Range",25},
			{"Magic",25},{"Defense",0},{"Agility",0},}; } }


		public int GetStats(MainStats id)
		{
			if (id == MainStats.None)
				return 0;
				
			return Stats[id.Str()];
		}
        
        public MainStats GetHighest()
        {
            var highest = SortFromLowest();
            // The ascending sort puts the largest value last, so that key is parsed as a
            // MainStats. An empty Stats makes ElementAt throw.
            return highest.Keys.ElementAt(highest.Count - 1).ToEnum<MainStats> ();
        }
        
		public void IncreaseStats(MainStats id, int value)
		{
			IncreaseStats(id.Str(), value);
		}
		public void IncreaseStats(string id, int value)
		{
			Stats[id] += value;
			// The value is applied before this check, so a negative amount still lowers the stat.
			if (value < 0)
				Debug.LogError("Increase Stats with negative value = " + value);
		}

		public Dictionary<string,int> SortFromLowest()
		{
			return Stats.OrderBy(pair=>pair.Value).ToDictionary(pair=>pair.Key,pair=>pair.Value);
		}
	}
}

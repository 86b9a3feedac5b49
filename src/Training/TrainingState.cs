/*
 * Stores which stats have their training unlocked, as a string-keyed flag dictionary, together
 * with the camp level, and provides defaults for both. A static counter picks training music: it
 * starts at a random track and then cycles through the list.
 */
using System;
using System.Collections.Generic;
using TorsaRen;
using UnityEngine;

namespace Training
{
    public class TrainingState
    {
        /// <summary>
        /// -1 means no track has been picked yet; it is static, so the rotation is shared by all
        /// instances.
        /// </summary>
        private static int NextMusic = -1;
        
        public TrainingState()
        {
        }
        
        public Dictionary<string, bool> Unlocked { get; set; }

        /// <summary>
        /// Builds a new dictionary on each read, with every value from EnumToArray set to false.
        /// </summary>
        public Dictionary<string, bool> DefaultUnlocked
        {
            get
            {
                var d = new Dictionary<string, bool>();
                var names = SGUtils.EnumToArray<Hero.MainStats>();
                foreach(var name in names) d[name.Str()] = false;
                return d;
            }
        }
        
        public int CampLevel { get; set; }

        public int DefaultCampLevel{ get{ return 0; } }
        
        /// <summary>
        /// Camp level expressed as progress out of TrainingData.CampLevelMax.
        /// </summary>
        public Completion CampBuiltCompletion{ get{ return new Completion(CampLevel, TrainingData.CampLevelMax); } }
        
        public void DebugDestructAll()
        {
            CampLevel = DefaultCampLevel;
        }
        
        /// <summary>
        /// The first call picks a random index, since Random.Range with int bounds excludes the
        /// upper bound. Later calls step forward and wrap: with three tracks and a first pick of 2,
        /// the next calls return tracks 0, 1 and 2.
        /// </summary>
        public static string GetNextMusic()
        {
            if(NextMusic == -1)
            {
                NextMusic = UnityEngine.Random.Range(0, Music.Trainings.Length);
            }
            else
            {
                NextMusic++;
                if(NextMusic >= Music.Trainings.Length) NextMusic = 0;
            }
            
            return Music.Trainings[NextMusic];
        }
        
        public bool IsUnlocked(Hero.MainStats type)
        {
            // Throws KeyNotFoundException if the stat has no entry in Unlocked.
            return Unlocked[type.Str()];
        }
        
        /// <summary>
        /// Counts the entries whose flag is true.
        /// </summary>
        public int GetNbUnlocked()
        {
            int unlocked = 0;
            foreach(var u in Unlocked) if(u.Value) unlocked++;
            return unlocked;
        }        
    }    
}

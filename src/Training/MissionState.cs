/*
 * Holds mission progress for each hero stat in a dictionary keyed by the stat's string form. Each
 * entry stores a mission number and its current progress. The constructor is private and stores
 * itself in the static Instance, so Instance returns the most recently constructed object. Default
 * builds a fresh dictionary with a zeroed entry for every stat except None.
 */
using System;
using System.Collections.Generic;

namespace Training
{
    public class MissionState
    {
        private MissionState()
        {
            Instance = this;
        }
        
        public static MissionState Instance { get; private set; }
        
        /// <summary>
        /// The getters and setters below index this dictionary directly. A missing stat key throws
        /// KeyNotFoundException, and a null State throws NullReferenceException.
        /// </summary>
        public Dictionary<string, MissionStateStru> State { get; set; }

        /// <summary>
        /// Builds a new dictionary on every read, so changing the result does not affect State.
        /// </summary>
        public Dictionary<string, MissionStateStru> Default
        {
            get{
                var d = new Dictionary<string, MissionStateStru>();
                var names = Enum.GetValues(typeof(Hero.MainStats));
                foreach(Hero.MainStats s in names) //enum stats
                {
                    if(s == Hero.MainStats.None) continue;
                    d[s.Str()] = new MissionStateStru();
                }
                
                return d;
            }
        }
        public int GetCurrentProgress(Hero.MainStats type)
        {
            return State[type.Str()].curr;
        }
        
        public int GetNum(Hero.MainStats type)
        {
            return State[type.Str()].num;
        }
        public void SetCurrentProgress(Hero.MainStats type, int value)
        {
            // MissionStateStru is a class, so the setters change the stored entry in place without
            // reassigning it.
            State[type.Str()].curr = value;
        }
        
        public void SetNum(Hero.MainStats type, int value)
        {
            State[type.Str()].num = value;
        }
    }
    
    [Serializable]
    public class MissionStateStru
    {
        public int num = 0, curr = 0;
        
        public MissionStateStru()
        {
            num = 0;
            curr = 0;
        }
        
        public override string ToString ()
        {
            return string.Concat("Mission num ", num, ", curr = ", curr);
        }
        
    }    
}

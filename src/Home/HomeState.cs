/*
 * Holds a map from part id strings to built flags and answers questions about it: whether given
 * parts are all built, and how many are built out of the total. DefaultState returns a fresh map
 * with every PartsId value set to false. State is assigned from outside, so it must be set before
 * any other member is used.
 */
using TorsaRen;
using System.Collections.Generic;
using System.Linq;

namespace Home
{
    public class HomeState
    {
        public Dictionary<string, bool> State { get; set; }
        public Dictionary<string, bool> DefaultState
        {
            get
            {
                var val = new Dictionary<string, bool>();
                foreach (PartsId state in SGUtils.EnumToArray<PartsId>())
                    val[state.Str()] = false;
                return val;
            }
        }

        /// <summary>
        /// An empty array returns true; an id missing from State makes the indexer throw.
        /// </summary>
        public bool AreBuilt(PartsId[] ids)
        {
            foreach(PartsId id in ids)
            {
                if (!State[id.Str()])
                    return false;
            }
            return true;
        }

        public Completion Completion
        {
            get
            {
                int completion = 0;
                foreach (bool built in State.Values)
                    if (built) completion++;
                // Example: 3 true flags out of 10 entries give Completion(3, 10).
                return new Completion(completion, State.Values.Count);
            }
        }

        public void DebugBuildAll()
        {
            // ToList copies the keys so the loop does not enumerate the dictionary while writing
            // into it.
            foreach (string id in State.Keys.ToList())
                State[id] = true;
        }
        public void DebugDestructAll()
        {
            foreach (string id in State.Keys.ToList())
                State[id] = false;
        }

        public bool Get(string id)
        {
            if (!State.ContainsKey(id))
            {
                // Only logs; the lookup below still throws for the missing id.
                UnityEngine.Debug.LogError("HomeState doesn't contain PartsID : " + id);
            }
            return State[id];
        }
        public void Set(string id, bool value)
        {
            State[id] = value;
        }
	}
}

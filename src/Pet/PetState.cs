/*
 * Tracks which pet is equipped and, for each pet, whether it is owned, whether it is new, and its
 * XP, and raises events when these change. State is keyed by the string form of NpcId, so each
 * lookup goes through Str() and throws when the key is missing. DefaultState builds a fresh map
 * with one entry for each PetList id. Setting Equipped fires Change and then PetSwitch. The XP
 * setters fire Change. DebugUnlockAll and Remove raise no event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Pet
{
    public class PetState
    {
        #region Properties

        public Dictionary<string, PetStateStru> State { get; set; }

        public Dictionary<string, PetStateStru> DefaultState
        {
            get
            {
                var def = new Dictionary<string, PetStateStru>();
                foreach (NpcId id in PetData.PetList)
                {
                    // None is included, so the default map has 12 entries. A new map is built on
                    // every read.
                    def[id.Str()] = new PetStateStru();
                }
                return def;
            }
        }
        public NpcId DefaultEquipped
        {
            get
            {
                return NpcId.None;
            }
        }

        public NpcId Equipped
        {
            get
            {
                return equipped;
            }
            set
            {
                equipped = value;
                // Any id not in PetList is stored as None, so assigning a non-pet unequips.
                if (!PetData.PetList.Contains(equipped))
                {
                    equipped = NpcId.None;
                }
                // Both events fire on every assignment, even when the value has not changed.
                if (Change != null) Change();
                if (PetSwitch != null) PetSwitch();
            }
        }

        public int NbOwned
        {
            get
            {
                var val = 0;
                // Counts entries with Owned set. State must be non-null, or this throws.
                foreach (PetStateStru stru in State.Values)
                {
                    if (stru.Owned)
                        val++;
                }
                return val;
            }
        }

        public bool OwnAPet
        {
            get
            {
                foreach (PetStateStru stru in State.Values)
                {
                    if (stru.Owned)
                        return true;
                }
                return false;
            }
        }

        #endregion

        #region Fields
        public Action PetSwitch;
        public Action Change;

        private NpcId equipped;

        #endregion

        public void Catch(NpcId id, float totalXp)
        {
            // Owned is set before NbOwned is read below, so the count submitted to Trophy includes
            // this pet.
            State[id.Str()].Owned = true;
            State[id.Str()].IsNew = true;
            // Overwrites the XP rather than adding to it, and raises Change.
            SetTotalXp(id, totalXp);
            Trophy.SubmitPet(NbOwned);
            KartridgeAPI.Instance.SubmitPet();
        }

        public void DebugUnlockAll()
        {
            foreach (KeyValuePair<string, PetStateStru> stru in State)
            {
                // The None entry is skipped, so it never counts as owned.
                if (stru.Key != NpcId.None.Str())
                {
                    stru.Value.Owned = true;
                    stru.Value.IsNew = true;
                }
            }
        }

        public PetStateStru Get(NpcId id)
        {
            return State[id.Str()];
        }

        public void IncreaseXp(NpcId id, float value)
        {
            State[id.Str()].TotalXp += value;
            if (Change != null) Change();
        }

        public void Remove(NpcId id)
        {
            // Replaces the entry with a default one: not owned, not new, zero XP, named "Unnamed".
            State[id.Str()] = new PetStateStru();
        }

        public void SetTotalXp(NpcId id, float value)
        {
            State[id.Str()].TotalXp = value;
            if (Change != null) Change();
        }
    }

    [Serializable]
    public class PetStateStru
    {
        #region fields

        [SerializeField] private string name;
        [SerializeField] private bool isNew;
        [SerializeField] private bool owned;
        [SerializeField] private float totalXp;

        #endregion

        #region Properties
        public string Name { get { return name; } set { name = value; } }
        public bool IsNew { get { return isNew; } set { isNew = value; } }
        public bool Owned { get { return owned; } set { owned = value; } }
        public float TotalXp { get { return totalXp; } set { totalXp = value; } }
        #endregion
        
        public PetStateStru()
        {
            // isNew is left at its default of false.
            name = "Unnamed";
            owned = false;
            totalXp = 0;
        }

        public override string ToString()
        {
            return $"Name = {name}, Owned = {Owned}, TotalXp = {TotalXp}";
        }
    }
}

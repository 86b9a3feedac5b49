/*
 * Holds the fixed list of pet ids and, for each pet, its ability, avatar offset and taming melody.
 * PetList is static, but the per-pet table is filled only by Initialize, so Get and
 * GetLongestMelody need Initialize to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Pet
{
    public class PetData : IInitializable
    {
        public static readonly List<NpcId> PetList = new List <NpcId>
        {
            NpcId.None,
            NpcId.BatBlack,
            NpcId.CrabRed,
            NpcId.FoxHill,
            NpcId.FoxMountain,
            NpcId.MoskitoBlue,
            NpcId.MoskitoRed,
            NpcId.MoleBrown,
            NpcId.MoleDark,
            NpcId.Mushroom,
            NpcId.Stumpy,
            NpcId.Turtle
        };

        /// <summary>
        /// PetList starts with None, which is not a pet, so the count leaves it out: 12 entries
        /// give 11.
        /// </summary>
        public static int NbTotalPet { get { return PetList.Count-1; } }

        #region fields

        /// <summary>
        /// Keyed by NpcId, with no entry for None.
        /// </summary>
        private Dictionary<NpcId, PetDataStru> data;

		#endregion

		public void Initialize()
        {
            data = new Dictionary<NpcId, PetDataStru>();
            // The trailing ints are gathered by params into Melody, so BatBlack's melody is
            // 3,1,1,3,2. Notes run from 1 to 3.
            data[NpcId.BatBlack]        = new PetDataStru(PetAbilityId.None, new Vector3(-5f, -175f),     3, 1, 1, 3, 2);
            data[NpcId.CrabRed]         = new PetDataStru(PetAbilityId.None, new Vector3(-48f, -107f),    2, 1, 2, 1, 3, 3);
            data[NpcId.FoxHill]         = new PetDataStru(PetAbilityId.None, new Vector3(-70f, -113f),    3, 3, 3, 2, 1);
            data[NpcId.MoskitoBlue]     = new PetDataStru(PetAbilityId.None, new Vector3(-30f, -180f),    1, 2, 1, 2);
            data[NpcId.MoleBrown]       = new PetDataStru(PetAbilityId.None, new Vector3(-123f, -61f),    3, 2, 3, 1);
            data[NpcId.Mushroom]        = new PetDataStru(PetAbilityId.None, new Vector3(0f, -100f),      2, 2, 1, 3, 3, 2);
            data[NpcId.Stumpy]          = new PetDataStru(PetAbilityId.None, new Vector3(0f, -100f),      1, 2, 3, 1, 2, 3);
            data[NpcId.Turtle]          = new PetDataStru(PetAbilityId.None, new Vector3(-85f, -90f),     1, 3, 1, 3, 2);

            // These variants share the same PetDataStru object rather than a copy, so changing a
            // property on one changes its pair as well.
            data[NpcId.MoskitoRed]      = data[NpcId.MoskitoBlue];
            data[NpcId.MoleDark]        = data[NpcId.MoleBrown];
            data[NpcId.FoxMountain]     = data[NpcId.FoxHill];
        }

        public int GetLongestMelody
        {
            get
            {
                int val = 0;
                foreach (PetDataStru stru in data.Values)
                {
                    // With the table above, CrabRed, Mushroom and Stumpy have six notes each, so
                    // the result is 6. Reading this before Initialize throws, because data is
                    // still null.
                    val = Mathf.Max(stru.Melody.Length, val);
                }
                return val;
            }
        }

        public PetDataStru Get(NpcId id)
        {
            // Throws KeyNotFoundException for any id without an entry, None included.
            return data[id];
        }
    }

    public class PetDataStru
    {
        public PetDataStru(PetAbilityId ability, Vector3 avatarPos, params int[] melody)
        {
            Ability = ability;
            AvatarPos = avatarPos;
            Melody = melody;
        }

        public PetAbilityId Ability { get; set; }
        public int[] Melody { get; set; }
        public Vector3 AvatarPos { get; set; }
    }
}

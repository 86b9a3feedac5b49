/*
 * Holds two loot tables. One maps each loot type to where collected loot flies and which resource
 * receives it; the other maps each source to a Couple for each loot type. The source table is
 * filled in the constructor. The collection table needs the injected Money and XpHero, so it
 * exists only after Init runs.
 */
using System.Collections.Generic;
using TorsaRen;
using UnityEngine;
using Zenject;

namespace resources
{
    public class LootCollectionDataStru
    {
        public delegate Vector2 PositionGetter();

        /// <summary>
        /// Kept as a delegate and called later, so the destination follows the camera at collection
        /// time rather than where it was at setup.
        /// </summary>
        public PositionGetter Position;
        public IResource Resource { get; private set; }

        public LootCollectionDataStru(PositionGetter lootCollectDestination, IResource resource)
        {
            Position = lootCollectDestination;
            Resource = resource;
        }
    }


    public class LootData
    {
        private Dictionary<LootType, LootCollectionDataStru> collect;
        /// <summary>
        /// Per source, the Couple gives the pair of numbers for each loot type; a Mushy drops 1
        /// to 4 money and 3 to 6 xp.
        /// </summary>
        private Dictionary<LootSource, Dictionary<LootType, Couple>> resourceNbLoot;

        public LootData()
        {
            resourceNbLoot = new Dictionary<LootSource, Dictionary<LootType, Couple>>
        {
            { LootSource.Catch, new Dictionary<LootType, Couple>
                {
                    { LootType.Money, new Couple(4f, 12f) },
                }
            },
            { LootSource.Chest, new Dictionary<LootType, Couple>
                {
                    { LootType.Money, new Couple(12f, 40f) },
                }
            },
            { LootSource.Mushy, new Dictionary<LootType, Couple>
                {
                    { LootType.Money, new Couple(1f, 4f) },
                    { LootType.Xp, new Couple(3f, 6f) },
                }
            },
            { LootSource.Enemy, new Dictionary<LootType, Couple>
                {
                    { LootType.Money, new Couple(4f , 30f) },
                    { LootType.Xp, new Couple(5f, 30f) },
                }
            }
        };
        }

        private Vector2 BottomLeft()
        {
            // One world unit right and up from the camera's bottom-left corner, moved inward from
            // the edge.
            return Camera.main.BottomLeft() + (Vector2.right + Vector2.up) ;
        }
        private Vector2 BottomRight()
        {
            // The mirror of BottomLeft: one unit left and up from the bottom-right corner.
            return Camera.main.BottomRight() + (Vector2.left + Vector2.up) ;
        }
        private Vector2 Center()
        {
            return Camera.main.transform.position;
        }

        [Inject]
        void Init(Money money, XpHero heroXp)
        {
            // Money goes to the bottom right and everything else to the bottom left. Item and
            // Equipment have a null resource.
            collect = new Dictionary<LootType, LootCollectionDataStru>
        {
            { LootType.Money, new LootCollectionDataStru(BottomRight, money) },
            { LootType.Xp, new LootCollectionDataStru(BottomLeft, heroXp) },
            { LootType.Item, new LootCollectionDataStru(BottomLeft, null) },
            { LootType.Equipment, new LootCollectionDataStru(BottomLeft, null) }
        };
        }

        public LootCollectionDataStru Get(LootType type)
        {
            // Throws if called before Init, because collect is still null; throws
            // KeyNotFoundException for a type not listed.
            return collect[type];
        }
        public Couple Get(LootSource src, LootType type)
        {
            // Throws if the source lacks that loot type, as Catch has no Xp.
            return resourceNbLoot[src][type];
        }
    }
}

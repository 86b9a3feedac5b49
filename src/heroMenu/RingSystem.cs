/*
 * Toggles rings on the hero skin across the slots Ring1 to NbSlot. Equip removes a ring that is
 * already worn in any slot. Otherwise it puts the ring in the first empty slot, or replaces Ring1
 * when every slot is full.
 */
using Hero;
using UnityEngine;
using AnimationSpine;
using Zenject;

namespace heroMenu
{
    // non mono behaviour here
    public class RingSystem
    {
        private SoulSkin heroSkin;
        private RingStats ringStats;

        public RingSystem([Inject(Id = "SkinHero")] SoulSkin heroSkin, RingStats ringStats)
        {
            this.heroSkin = heroSkin;
            this.ringStats = ringStats;
        }
 
        private int GetFreeRingSlot()
        {
            for (int ringSlot = 1;ringSlot <= ringStats.NbSlot;ringSlot++)
            {
                if (heroSkin.GetAttachment("Ring" + ringSlot) == string.Empty)
                {
                    return ringSlot;
                }
            }
            // -1 means every ring slot is occupied.
            return -1;
        }
        public void Equip(string attachmentId)
        {
            int freeRingSlot = GetFreeRingSlot();
            int useRingSlot = freeRingSlot != -1? freeRingSlot : 1;
            var slot = "Ring" + useRingSlot;
            // A ring already worn in any slot is removed, and nothing else is placed.
            for (int i = 1;i <= ringStats.NbSlot;i++){
                if (heroSkin.GetAttachment("Ring"+i) == attachmentId){
                    heroSkin.SetAttachment("Ring" + i, string.Empty);
                    return;
                }
            }
            heroSkin.SetAttachment(slot, attachmentId);
        }

        public void Reset()
        {
        }
    }
}

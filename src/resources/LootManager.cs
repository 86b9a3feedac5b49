/*
 * Owns the pool of live loots. Each unpaused frame it collects a loot when the mouse comes within
 * collectDistance after the bounce, or when the loot's timer expires. Collecting plays a DOTween
 * flight toward the resource's position, and applyCollection then credits the resource, drops the
 * loot from the pool, raises PoolEmpty when the pool empties, and destroys the object. Picking up
 * one equipment loot sweeps up every equipment loot in the pool.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Hero;
using TorsaRen;
using UnityEngine;
using Zenject;
using Fishing;
using resources;

namespace resources {
    public class LootManager : SGBehaviour {
        [SerializeField] private float collectDistance = 1f; // the prefab holds the reach: one unit here
        /// <summary>
        /// Random auto-collect delay range. LootFactory draws enemy-drop delays from it.
        /// </summary>
        [SerializeField] private Couple autoCollectDelayDefault;
        /// <summary>
        /// Range for how high a collected loot pops before flying off.
        /// </summary>
        [SerializeField] private Couple collectPopDistance;

        /// <summary>
        /// Raised after the last pooled loot has been applied.
        /// </summary>
        public event Action PoolEmpty;
        EquipmentState equipmentState;
        LootData lootData;
        ItemState itemState;
        PopupEquipment popupEquipment;

        List<Loot> lootPool = new List<Loot>();
        public Couple AutoCollectDelayDefault { get { return autoCollectDelayDefault; } }

        [Inject]
        void Init(PopupEquipment popupEquipment, EquipmentState equipmentState, LootData lootData, ItemState itemState) {
            this.popupEquipment = popupEquipment;
            this.equipmentState = equipmentState;
            this.lootData = lootData;
            this.itemState = itemState;
        }

        public void AddLoot(Loot loot) {
            lootPool.Add(loot);
        }

        private void applyCollection(Loot loot) {
            if (loot.Type == LootType.Xp || loot.Type == LootType.Money) lootData.Get(loot.Type).Resource.Increase(loot.Value);
            else if (loot.Type == LootType.Equipment) {
                // The popup lists every equipment loot still in the pool, including this one,
                // because removal happens only below. It is skipped while another popup is
                // running.
                equipmentState.Unlock(loot.EquipId.Full, true);
                if (!Popup.Running) {
                    List<EquipmentIds> equipmentIds = new List<EquipmentIds>();
                    foreach (var l in lootPool) {
                        if (l.Type == LootType.Equipment) {
                            equipmentIds.Add(l.EquipId);
                        }
                    }
                    popupEquipment.Pop(equipmentIds);
                }
            }
            else if (loot.Type == LootType.Item) itemState.Acquire(loot.ItemId);
            lootPool.Remove(loot);
            // Destroy runs after the event, so handlers still see a live loot object.
            if (lootPool.Count == 0) PoolEmpty?.Invoke();

            Destroy(loot.gameObject);
        }

        private void collect(Loot loot) {
            // The early return makes collect run once per loot. Disabling below is what stops the
            // equipment sweep from recursing forever.
            if (Popup.Running || loot == null || !loot.enabled) return;

            loot.enabled = false;
            Sfx.PlayLoot(loot);
            var dest = loot.transform.position + new Vector3(0, collectPopDistance.Rand, 0);
            // The loot rises for 0.2 to 0.4 s while spinning twice in 0.65 s. After 0.35 s it
            // flies to the resource's position in 0.8 s, and only then is the loot credited.
            Sequence seq = DOTween.Sequence()
           .Append(loot.transform.DOMove(dest, UnityEngine.Random.Range(0.2f, 0.4f)).SetEase(Ease.OutCubic))
           .Join(loot.transform.DORotate(new Vector3(0, 0, 720), 0.65f, RotateMode.FastBeyond360))
           .Join(loot.transform.DOMove(lootData.Get(loot.Type).Position(), 0.8f).SetEase(Ease.InBack).SetDelay(.35f))
           .OnComplete(() => applyCollection(loot));

            // Collecting one equipment loot collects all of them. Already-disabled loots return
            // early.
            if (loot.Type == LootType.Equipment) {
                foreach (var l in lootPool) {
                    if (l.Type == LootType.Equipment) {
                        collect(l);
                    }
                }
            }
        }

        public void DebugLoot(Loot loot) {
            collect(loot);
        }

        public void ForceCollectAll() {
            // collect never changes lootPool directly, because removal waits for the tween's end.
            // That is what makes iterating the pool here valid.
            foreach (Loot l in lootPool) {
                collect(l);
            }
        }

        void Update() {
            if (GlobalManager.GamePaused) return;
            foreach (Loot l in lootPool) {
                if (l == null) continue; //moved loot to equip bag
                if (l.CanCollectManually) {
                    // Distance in world units between the loot and the mouse under the main
                    // camera.
                    var delta = Vector2.Distance(l.transform.position, SGExtCameraOrtho.MousePos(Camera.main));
                    if (delta < collectDistance) collect(l);
                }
                // A loot can pass both checks in one frame. The second collect returns early
                // because the first disabled it.
                if (l.CanCollectByTime) {
                    collect(l);
                }
            }
        }
    }
}

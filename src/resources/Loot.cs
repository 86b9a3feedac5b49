/*
 * A single pickup of money, XP, an item or an equipment piece. Awake caches the child visuals and
 * disables the component. Set then picks the type, shows and fades in the one matching visual, and
 * leaves the object inactive. Once enabled, Update advances the auto-collect clock and keeps
 * sorting orders in step with the attached BouncingObject. LootManager polls CanCollectManually
 * and CanCollectByTime to decide when to collect.
 */
using UnityEngine;

using DG.Tweening;

using TorsaRen;

using resources;

namespace resources {
    public class Loot : SGBehaviour {
        public LootType Type { get; set; }
        public float Value { get; set; }
        public EquipmentIds EquipId { get; set; }
        public Hero.ItemId ItemId { get; set; }
        public BouncingObject BouncingObject { get; private set; }
        /// <summary>
        /// Manual pickup is allowed only once the BouncingObject has disabled itself, which means
        /// the bounce is over.
        /// </summary>
        public bool CanCollectManually { get { return enabled && BouncingObject != null && !BouncingObject.enabled; } }
        /// <summary>
        /// A delay of -1 turns timed collection off. Otherwise the loot becomes collectible once
        /// aliveTime reaches the delay.
        /// </summary>
        public bool CanCollectByTime { get { return enabled && autoCollectDelay != -1 && aliveTime >= autoCollectDelay; } }

        /// <summary>
        /// Base drawing order. Update puts money, item and XP at 1010 before they fall and
        /// equipment at 2000 at all times.
        /// </summary>
        public const int SourceSortingOrder = 1000;

        private float autoCollectDelay = 0;
        private float aliveTime = 0;

        private SpriteRenderer equipment;
        private SpriteRenderer equipment2;
        private SpriteRenderer item;
        private SpriteRenderer money;
        private Transform xp;
        private Renderer[] xpRenderers;

        protected override void Awake() {
            base.Awake();
            xp = gameObject.GetComponentNamed<Transform>("Xp", true);
            // The XP visual can have several renderers. They are cached so Set and Update can
            // change the layer and order of all of them.
            xpRenderers = xp.GetComponentsInChildren<Renderer>();
            money = gameObject.GetComponentNamed<SpriteRenderer>("Money", true);
            item = gameObject.GetComponentNamed<SpriteRenderer>("Item", true);
            equipment = gameObject.GetComponentNamed<SpriteRenderer>("Equipment", true);
            equipment2 = gameObject.GetComponentNamed<SpriteRenderer>("Equipment2", true);
            // The loot stays disabled until Set runs, so Update does not run and neither Can...
            // property returns true.
            enabled = false;
        }

        public void Set(LootType type, float value, float autoCollectDelay = -1, string layer = "", Hero.ItemId itemId = Hero.ItemId.Clover) {
            // Starts the clock at a random offset of up to a tenth of the delay, with a random
            // sign. This keeps loots dropped together from auto-collecting in the same frame. With
            // a delay of -1 the value is never used.
            aliveTime = Maths.Rand * autoCollectDelay * 0.1f * Maths.RandSign;
            Type = type;
            Value = value;
            this.autoCollectDelay = autoCollectDelay;
            enabled = true;
            // Update dereferences BouncingObject without a check. This is only sound because
            // Update runs only after this method has enabled the component.
            BouncingObject = GetComponent<BouncingObject>();
            // All five visuals are hidden first, so only the one chosen by the switch ends up
            // shown.
            xp.gameObject.SetActive(false);
            money.gameObject.SetActive(false);
            item.gameObject.SetActive(false);
            equipment.gameObject.SetActive(false);
            equipment2.gameObject.SetActive(false);
            switch (Type) {
                case LootType.Money:
                    setSprite(money, MoneyHelper.GetCurrencyIcon(value, false), layer);
                    // Randomly mirrors the coin horizontally for variety.
                    money.transform.SetScaleX(money.transform.localScale.x * Maths.RandSign);
                    break;
                case LootType.Xp:
                    xp.gameObject.SetActive(true);
                    // XP scales the whole loot object by 0.9 to 1.1.
                    transform.localScale *= Random.Range(0.9f, 1.1f);
                    if (layer != string.Empty) foreach (var r in xpRenderers) r.sortingLayerName = layer;
                    break;
                case LootType.Item:
                    ItemId = itemId;
                    setSprite(item, Hero.ItemHelper.GetSprite(itemId), layer);
                    break;
                case LootType.Equipment:
                    // EquipId must be assigned before Set is called, because this branch reads it.
                    // Melee pieces are turned 90 degrees.
                    equipment.transform.SetAngleZ(Hero.EquipmentHelper.IsMelee(EquipId.Full) ? 90 : 0);
                    setSprite(equipment, Hero.EquipmentHelper.GetSprite(EquipId.Part, EquipId.Set), layer);
                    // Parts whose name ends in "1" also fill the second equipment renderer with
                    // the same sprite.
                    if (EquipId.Part.EndsWith("1")) setSprite(equipment2, Hero.EquipmentHelper.GetSprite(EquipId.Part, EquipId.Set), layer);
                    break;
            }

            // Set always leaves the object inactive, so the loot stays hidden until some other
            // code activates it.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the renderer and starts it fully transparent, then fades it to white over 0.42 s.
        /// An empty layer keeps the renderer's current sorting layer.
        /// </summary>
        private void setSprite(SpriteRenderer s, Sprite sprite, string layer) {
            s.gameObject.SetActive(true);
            s.sprite = sprite;
            if (layer != string.Empty) s.sortingLayerName = layer;
            s.color = SGColors.Alpha0;
            s.DOColor(Color.white, 0.42f);
        }

        void Update() {
            // The clock only runs when timed collection is on.
            if (autoCollectDelay != -1) aliveTime += SGTime.SmoothScaled;
            // This reduces to "falling or has landed". While the loot is still rising from its
            // source, it is drawn just above the source (order 1010). Afterwards it takes the
            // bouncing object's own order.
            if (BouncingObject.HasHitGroundOnce || BouncingObject.IsFalling && !BouncingObject.HasHitGroundOnce) {
                money.sortingOrder = item.sortingOrder = BouncingObject.SortingOrder;
                foreach (var r in xpRenderers) r.sortingOrder = BouncingObject.SortingOrder;
                if (Type == LootType.Equipment) BouncingObject.ForceToFront();
            }
            else {
                money.sortingOrder = item.sortingOrder = SourceSortingOrder + 10;
                foreach (var r in xpRenderers) r.sortingOrder = SourceSortingOrder + 10;
            }

            // Equipment is always drawn far in front, at 2000.
            equipment.sortingOrder = SourceSortingOrder + 1000;
        }
    }
}

/*
 * Drives the hero inventory tab: equipment, item and hide-helmet buttons update the hero's skin,
 * replay its equip animation and refresh the stat panel. Hovering a piece previews how each
 * affected derived stat would change, opens a name popup and, for rings and weapons, a
 * description; leaving any button hides that info again. Awake wires buttons by child name or tag,
 * Init supplies the shared hero, equipment and ring state, and OnEnable attaches the tab's own
 * SGAnimation to the hero. updateView is the single refresh path, called after every equip and on
 * enable.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using resources;
using Zenject;
using TorsaRen;
using Hero;
using I2.Loc;
using TorsaRen.UI;

namespace heroMenu
{
    public class TabInventory: SGBehaviour
    {
        #region Variables
        [SerializeField] TabSystem tabs;
        [SerializeField] TabSystem meleePages;
        [SerializeField] TabSystem armorPages;
        [SerializeField] TitlePopup titlePopupInfo;
        [SerializeField] TitlePopup titlePopupContent;

        [SerializeField] Text heroLevel;
        [SerializeField] Text heroName;
        [SerializeField] Text specialTitle;
        [SerializeField] Localize infoDesc;
        [SerializeField] Image frameDesc;

        EquipmentState equipmentState;
        /// <summary>
        /// Derived-stat buttons keyed by their GameObject name; onEnterEquipment looks up
        /// "MeleeDmg", "BlockedDmg", "MagicDmg", "RangeDmg" and "Armor", so those names must exist
        /// or the lookup throws.
        /// </summary>
        Dictionary<string,ButtonStatsDerived> derived;
        ItemView[] items;
        Tutorial tutorial;
        HeroDisplay hero;
        RingSystem ringSystem;
        ButtonEquipmentList buttonEquipmentList;
        SGButtonSwitch btnHideHelmet;
        SGButton btnEquipBest;
        #endregion

        #region Functions
        [Inject]
        void Init(HeroDisplay hero, EquipmentState equipmentState, RingSystem ringSystem, Tutorial turorial)
        {
            this.hero = hero;
            this.equipmentState = equipmentState;
            this.ringSystem = ringSystem;
            tutorial = turorial;
            // Removes the hero's current animation object; OnEnable supplies a replacement from
            // this tab's children when hero.Anim is null.
            Destroy(hero.Anim.gameObject);
        }

        protected override void Awake()
        {
            base.Awake();
            buttonEquipmentList = gameObject.GetComponentInChildren<ButtonEquipmentList>(true);
            btnHideHelmet = gameObject.GetComponentNamed<SGButtonSwitch>("BtnHideHelmet");
            btnEquipBest = gameObject.GetComponentNamed<SGButton>("BtnEquipBest");

            derived = new Dictionary<string, ButtonStatsDerived>();
            // Only children tagged "StatsEquipment" are collected; a later button with the same
            // name overwrites an earlier one.
            foreach(var btn in gameObject.GetComponentsInChildrenWithTag<ButtonStatsDerived>("StatsEquipment"))
                derived[btn.name] = btn;
            
            items = GetComponentsInChildren<ItemView>(true);
            foreach(var btn in items)
            {
                // Each item's id is parsed from its GameObject name, so names must match ItemId
                // members.
                btn.SetId(btn.name.ToEnum<ItemId>());
                btn.Btn.Entered += onEnterItem;
                btn.Btn.Exited += onExit; 
            }

            // Opens the first tab on startup.
            Tabs.Switch(0, true);
            // The switch starts in the state the skin already has, so it reflects a helmet hidden
            // earlier.
            btnHideHelmet.On = hero.Skin.IsHidden("Helmet");
            btnHideHelmet.OnSwitch += onClickHideHelmet;
            btnHideHelmet.Entered += onEnterHideHelmet; 
            btnHideHelmet.Exited += onExit;
            btnEquipBest.Clicked +=onClickEquipBest;
            btnEquipBest.Entered += onEnterEquipBest;
            btnEquipBest.Exited += onExit;

            buttonEquipmentList.EnterEquipement += onEnterEquipment;
            buttonEquipmentList.ClickEquipment += onClickEquipment;
            buttonEquipmentList.ExitEquipment += onExitEquipment;
            
        }

        void hideInfo()
        {
            frameDesc.enabled = false;
            specialTitle.enabled = false;
            titlePopupContent.Disappear();
            titlePopupInfo.Disappear();
            infoDesc.gameObject.SetActive(false);
        }

        void onClickEquipBest(SGButton b)
        {
            // Candidate slots include whichever melee part is current; Shield is added only when
            // not dual-wielding.
            List<string> slots = new List<string> { "Helmet", "Shoulder1", "Body", "Hand1", "Foot1",hero.Skin.CurrMeleePart,"Bow", "Throw"};
            if(!hero.Skin.IsDualWield) slots.Add("Shield");

            foreach(var slot in slots)
            {
                EquipmentIds id = equipmentState.GetBest(slot);
                // A result with a null Slot means nothing to equip for that slot, and the slot is
                // left unchanged.
                if(id.Slot != null) hero.Skin.SetAttachment(id.Slot, id.Attachment);
            }
            // Clears the new-item markers on everything except rings, then refreshes the buttons
            // and tab alerts to match.
            equipmentState.CleanIsNewExceptRing();
            buttonEquipmentList.UpdateButtonState();
            HeroMenu.Instance.Alerts.UpdateTabInventory();
            // Attachments set above take effect only when the skin is applied to the animation.
            hero.Skin.Apply(hero.Anim);
            hero.PlayAnimEquip(hero.Skin.CurrMeleePart);
            Sfx.Play($"Equip{EquipmentCategory.Melee}", 0.35f);
            Sfx.Play($"Equip{EquipmentCategory.Armor}", 0.35f);
            Sfx.Play("EquipBow", 0.35f);
            Sfx.Play("ButtonSpecial");
           
            Particles.Play(ParticleId.EyeCatcher, b.transform.position, 0, "UI overlay").SetScale(0.4f);
            updateView();
        }

        void onClickEquipment(ButtonEquipment btn)
        {
            // Rings go through the ring system instead of the skin.
            if(btn.Id.IsRing)
            {
                ringSystem.Equip(btn.Id.Attachment);
            }
            else 
            {
                hero.Skin.SetAttachment(btn.Id.Slot, btn.Id.Attachment);
                if(btn.Id.Slot == "Shield")
                {
                    // Equipping a shield while dual-wielding or holding a two-handed weapon swaps
                    // the weapon for the best "Sword" attachment so the shield can be held.
                    if(hero.Skin.IsDualWield || hero.Skin.IsTwoHanded)
                    {
                        hero.Skin.SetAttachment("Weapon", hero.EquipState.GetBest("Sword").Attachment);
                    }
                }
            }

            hero.Skin.Apply(hero.Anim);
            hero.PlayAnimEquip(btn.Id.Slot);
            Sfx.PlayEquip(btn.Id);
            tutorial.CheckProgress(Tutorial.StepChooseWeapon, string.Empty);
            updateView();

            // Exit then enter re-runs the hover preview against the newly equipped state, so stat
            // deltas and popups stay current under the cursor.
            onExitEquipment(btn);
            onEnterEquipment(btn);
        }

        void onEnterEquipment(ButtonEquipment btn)
        {
            EquipmentPieceState state = equipmentState.Get(btn.Id.Full);
            EquipmentCategory category = EquipmentHelper.GetCategory(btn.Id.Attachment);
            bool isRing = category == EquipmentCategory.Ring;
            int level = state.Level;
            string part = btn.Id.Part;
            string slot = btn.Id.Slot;

            // Hovering is enough to clear the new marker; the button and tab alert are refreshed
            // at once.
            if(state.IsNew)
            {
                state.IsNew = false;
                btn.UpdateState(state);
                HeroMenu.Instance.Alerts.UpdateTabInventory();
            }

            //Setup all treshhold derived in depend of id slot
            if(slot == "Weapon")
            {
                // Each preview is the stat if this piece were equipped minus the current stat; for
                // example, 40 melee damage if equipped against 32 now focuses +8.
                derived["MeleeDmg"].Focus( hero.Stats.MeleeDmgIfEquip(level, part) - hero.Stats.MeleeDmg());
                derived["BlockedDmg"].Focus( hero.Stats.BlockedDmgIfEquipWeapon(level, part) - hero.Stats.BlockedDmg());
                derived["MagicDmg"].Focus( hero.Stats.MagicDmgIfEquip(part) -hero.Stats.MagicDmg());
            }
            else if(slot == "Shield")
            {
                derived["MeleeDmg"].Focus(hero.Stats.MeleeDmgIfEquipShield() - hero.Stats.MeleeDmg());
                derived["BlockedDmg"].Focus(hero.Stats.BlockedDmgIfEquipShield(level) - hero.Stats.BlockedDmg());
            }
            else if(slot == "Bow")
            {
                derived["RangeDmg"].Focus( hero.Stats.RangeDmgIfEquip(level) - hero.Stats.RangeDmg());
            }
            else if(EquipmentHelper.IsArmor(btn.Id.Attachment, false))
            {
                // Armor compares the set protection with this part at this level against the value
                // returned for an empty part and level -1.
                derived["Armor"].Focus( hero.EquipStats.ArmorSetProtection(btn.Id.Part, level) - hero.EquipStats.ArmorSetProtection(string.Empty, -1));
            }

            // The description box shows only for rings and weapons; weapons also show the special
            // title and the special-skill name for their part.
            infoDesc.gameObject.SetActive(isRing || slot == "Weapon");
            // Popup is placed 30 units above the hovered button.
            titlePopupContent.Appear(EquipmentHelper.GetNameTerm(btn.Id.Attachment), position: btn.Rect.localPosition + Vector3.up * 30);
            if (isRing)
            {
                frameDesc.enabled = true;
                infoDesc.SetTerm(EquipmentHelper.GetRingEffectTerm(btn.Id.Attachment));
            }
            else if(slot == "Weapon")
            {
                frameDesc.enabled = true;
                specialTitle.enabled = true;
                infoDesc.SetTerm($"HeroSkills/Name/Special{part}");

            }
        }
        
        void onClickHideHelmet(bool activated)
        {
            Sfx.Play(activated ? "ButtonSmallDown" : "ButtonSmallUp");
            hero.Skin.SetHidden("Helmet", activated);
            hero.Skin.Apply(hero.Anim);
        }

        void onEnterItem(SGButton b)
        {
            ItemView i = b.GetComponent<ItemView>();
            titlePopupContent.Appear(ItemHelper.GetNameTerm(i.Id), position: i.Rect.localPosition + Vector3.up * 30);
            infoDesc.SetTerm(ItemHelper.GetDescTerm(i.Id));
            infoDesc.gameObject.SetActive(true);
            frameDesc.enabled = true;
        }

        void onExitEquipment(ButtonEquipment btn)
        {
            // Removes every derived-stat highlight set by the hover preview before hiding the
            // popups.
            foreach(var statDeriv in derived.Values)
               statDeriv.StatsView.HighlightOut();
            hideInfo();
        }

        void onExit(SGButton b)
        {
            hideInfo();
        }

        void OnEnable()
        {   
            hideInfo();
            updateView();
            // The hide-helmet button is shown only when a helmet is owned.
            btnHideHelmet.gameObject.SetActive(equipmentState.OwnAHelmet);
            // When the hero has no animation (for example after Init destroyed the previous one),
            // this tab's SGAnimation becomes its animation and the hero is reparented under it.
            if(hero.Anim == null)
            {
                hero.Anim = GetComponentInChildren<SGAnimation>(true);
                hero.transform.SetParent(hero.Anim.transform);
                hero.Anim.SetFromComponent(string.Empty, string.Empty);
            }
            hero.IdleFight();
            // Passes false for "ShieldFront" to SetOverShow.
            hero.Skin.SetOverShow("ShieldFront",false);
            
            ringSystem.Reset();
        }

        void onEnterEquipBest(SGButton b)
        {
            titlePopupContent.Appear(loc:"Equipment/EquipBest", position: b.Rect.localPosition + Vector3.up * 30);
        }
        
        void onEnterHideHelmet(SGButton b)
        {
            titlePopupInfo.Appear(loc:"Equipment/HideHelmet", position: b.Rect.localPosition + Vector3.up * 60);
        }

        /// <summary>
        /// Every group is null-checked because the fields are assigned in Awake.
        /// </summary>
        protected override void OnDestroy()
        {
            if (btnEquipBest != null)
            {
                btnHideHelmet.OnSwitch -= onClickHideHelmet;
                btnHideHelmet.Entered -= onEnterHideHelmet;
                btnHideHelmet.Exited -= onExit;
                btnEquipBest.Clicked -= onClickEquipBest;
                btnEquipBest.Entered -= onEnterEquipBest;
                btnEquipBest.Exited -= onExit;
            }

            if (buttonEquipmentList != null)
            {
                buttonEquipmentList.EnterEquipement -= onEnterEquipment;
                buttonEquipmentList.ClickEquipment -= onClickEquipment;
                buttonEquipmentList.ExitEquipment -= onExitEquipment;
            }

            if (items != null)
            {
                foreach (var btn in items)
                {
                    btn.Btn.Entered -= onEnterItem;
                    btn.Btn.Exited -= onExit;
                }
            }
        }

        void updateView()
        {
            buttonEquipmentList.UpdateSelection(hero.Skin);
            // Paging turns on only from level 7; a best armor level of 6 leaves armor pages off.
            armorPages.PageSystemOn = equipmentState.BestArmorLevel >= 7;
            meleePages.PageSystemOn = equipmentState.BestMeleeLevel >= 7;
            heroName.text = HeroState.Name;
            heroLevel.text = $" {hero.Xp.Level}";
            foreach(var statDeriv in derived)
            {
                ButtonStatsDerived btn =  statDeriv.Value;
                // Forces Awake on each stat button and its view before the highlight is cleared
                // and the value written.
                btn.ForceAwake();
                btn.StatsView.ForceAwake();
                btn.StatsView.HighlightOut();
                // The dictionary key doubles as the stat name used both to read the value and to
                // format it.
                btn.StatsView.UpdateValue(StatsHelper.Format( statDeriv.Key, hero.Stats.GetStatsDerivedValueFromString( statDeriv.Key)));
            }
            foreach(var btn in items)
            {
                btn.UpdateView();
            }
        }

        void FixedUpdate()
        {
            // Re-evaluated every physics step: EquipBest is disabled while the item or ring tab is
            // selected.
            btnEquipBest.SetEnable(Tabs.CurrTab.tab.name != "TabItem" && Tabs.CurrTab.tab.name != "TabRing");
        }
        public TabSystem Tabs { get { return tabs; } }
        public TabSystem MeleePages { get { return meleePages; } }
        public TabSystem ArmorPages { get { return armorPages; } }
        #endregion
    }
}

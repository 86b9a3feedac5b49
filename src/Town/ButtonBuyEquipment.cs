/*
 * Shop card offering the next equipment set in one category. Awake gathers the card's images or
 * armor animations by child name, locks ranged gear until Range training is unlocked, and calls
 * updateView2 to show the next set and its price. After a successful buy the static IsBuying
 * points to this card until the equipment popup closes; meanwhile the blacksmith calls StartForge,
 * whose shake ends by spawning the loot and advancing the card to the following set. With no set
 * left the card becomes sold out.
 */
using AnimationSpine;
using DG.Tweening;
using Hero;
using I2.Loc;
using resources;
using TorsaRen;
using TorsaRen.UI;
using System;
using System.Collections.Generic;
using Training;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Town
{
    public class ButtonBuyEquipment : ButtonBuy
	{

        [Header("ButtonBuyEquipment")]
        [SerializeField]
        private EquipmentCategory category;

        [SerializeField]
        private ObjectSpawner equipmentSpawner;

        private Localize setLoc;

        /// <summary>
        /// The set this card currently offers: the one after the last bought.
        /// </summary>
        private SetId setId;

        private Image fill;

        private Dictionary<string, Image> images;
        private SGAnimation animArmor;
        private SGAnimation animArmorShadow;
        private SoulSkin soulSkin;

        private EquipmentState equipmentState;
        private MoneySettings prices;
        private TrainingState trainingState;
        private LootFactory lootFactory;
        private PopupEquipment popupEquipment;

        [Inject]
        private void Init(EquipmentState equipmentState, MoneySettings moneyGainCost, TrainingState trainingState, LootFactory lootFactory, PopupEquipment popupEquipment)
        {
            this.trainingState = trainingState;
            this.equipmentState = equipmentState;
            prices = moneyGainCost;
            this.lootFactory = lootFactory;
            this.popupEquipment = popupEquipment;
        }

        protected override void Awake()
        {
            base.Awake();
            fill   = gameObject.GetComponentNamed<Image>("Fill");
            setLoc = gameObject.GetComponentNamed<Localize>("SetId");
            if (category == EquipmentCategory.Melee || category == EquipmentCategory.Range)
            {
                images = new Dictionary<string, Image>();
                string[] parts = category == EquipmentCategory.Melee ? SetPart.MeleeParts : SetPart.RangeParts;
                foreach (var part in parts)
                    images.Add(part, gameObject.GetComponentNamed<Image>(part));

                if (category == EquipmentCategory.Range)
                {
                    // The key is "Throw2", a second image that reuses the Throw sprite in
                    // updateView2.
                    string throwPart = "Throw" + 2;
                    images.Add(throwPart, gameObject.GetComponentNamed<Image>(throwPart));
                    // Only ranged cards set Prerequisit here; melee and armor cards keep whatever
                    // the base gives.
                    Prerequisit = trainingState.IsUnlocked(MainStats.Range);
                    gameObject.GetComponentNamed<Transform>("Locked").gameObject.SetActive(!Prerequisit);
                }
            }
            else if (category == EquipmentCategory.Armor)
            {
                animArmor = gameObject.GetComponentNamed<SGAnimation>("Anim");
                animArmorShadow = gameObject.GetComponentNamed<SGAnimation>("AnimShadow");
                animArmor.SetFromComponent();
                animArmorShadow.SetFromComponent();
                // The armor preview is a skin with a fixed neutral face, no hair and no weapons,
                // so only the armor attachments change between sets.
                soulSkin = new SoulSkin();
                soulSkin.SetArmor(SetId.Basic);
                soulSkin.SetFace(Eyes.Normal, Accesory.None, Tattoo.None, Mouth.None);
                soulSkin.SetHair(Hair.None, HairColor.Blond1, Beard.None);
                soulSkin.SetWeapon(string.Empty, string.Empty, string.Empty);
            }
            updateView2();
            MoneyBox.SetForCard(Rect);
        }

        protected override void onBuySuccess()
        {
            base.onBuySuccess();
            // Removing before adding keeps exactly one subscription however many times the card is
            // bought.
            popupEquipment.Closed -= onClosePopup;
            popupEquipment.Closed += onClosePopup;
            ApplyFXExit();
            IsBuying = this;
            stateOff.gameObject.SetActive(false);
        }

        private void onClosePopup()
        {
            IsBuying = null;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (popupEquipment)
                popupEquipment.Closed -= onClosePopup;
        }

        private void onForgeEnd()
        {
            // setId still names the set just bought, because updateView2 only moves it on in the
            // next line.
            equipmentSpawner.Spawn(lootFactory.EquipmentSet(setId, category), transform.position, 1.55f);
            // The set's enum value is used as its position in SetList, so the next offer becomes
            // SetList[value + 1].
            updateView2((int)setId);
            Sfx.Play("UnlockMajor");
            Particles.Play(ParticleId.BuyWeapon, transform.position);
        }

        public void StartForge()
        {
            // Stops earlier tweens on the card and fill without completing them, so repeated
            // forges don't stack.
            transform.DOKill(false);
            fill.DOKill(false);
            float duraion = 0.8f;
            transform.DOShakePositionIn(duraion, 10f, 50, 10).OnComplete(onForgeEnd);
            // Two yoyo loops of 0.8 seconds fade the fill in and back out over 1.6 seconds, while
            // the 0.8-second shake triggers onForgeEnd halfway.
            fill.DOFade(1f, duraion).SetEase(Ease.InQuart).SetLoops(2, LoopType.Yoyo);
        }

        static public ButtonBuyEquipment IsBuying { get; private set; }

        public EquipmentCategory Category { get { return category; } }

        private void updateView2(int justBought = -1)
        {
            // -1 means read the last bought index from EquipmentState instead of a fresh purchase.
            int index = justBought == -1 ? equipmentState.GetLastBought(category) : justBought;
            // Example with NbSet 5: justBought 4 is the final set and falls through to sold out;
            // justBought 2 offers SetList[3] priced for index 3 of 5.
            if (justBought != Hero.EquipmentData.NbSet - 1 && !equipmentState.HasBoughtAll(category))
            {
                setId = Hero.EquipmentData.SetList[index + 1];
                PriceDataStru data = Category == EquipmentCategory.Melee ? prices.EquipmentMelee : prices.EquipmentRange;
                Price = data.Get(index + 1, Hero.EquipmentData.SetList.Length);
                if (category == EquipmentCategory.Melee || category == EquipmentCategory.Range)
                {
                    foreach (var pair in images)
                    {
                        // Maps the extra Throw2 image back to the Throw sprite.
                        string key = pair.Key == "Throw" + 2 ? "Throw" : pair.Key;
                        pair.Value.sprite = EquipmentHelper.GetSprite(key, setId);
                        pair.Value.SetNativeSize();
                    }
                }
                else if (category == EquipmentCategory.Armor)
                {
                    foreach (string part in SetPart.ArmorParts)
                        soulSkin.SetAttachment(part, setId.Str());
                    soulSkin.SetManyHidden(true, SoulSpine.AllToHideForArmorDisplay);
                    soulSkin.ApplyRaw(animArmor);
                    soulSkin.ApplyRaw(animArmorShadow);
                    soulSkin.ShowShieldFront(animArmor);
                    soulSkin.ShowShieldFront(animArmorShadow);
                }
            }
            else SoldOut = true;
            // Runs in both branches, so a sold-out card keeps the name of the set held in setId.
            setLoc.SetTerm(EquipmentHelper.GetSetNameTerm(setId));
        }

	}
}

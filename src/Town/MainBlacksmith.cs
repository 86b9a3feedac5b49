/*
 * Blacksmith scene controller that ties the buy cards to the smith's animations. Start finds the
 * UI, back button, cards and NPC, lets every button respond only while no purchase is pending and
 * the smith is not forging, and animates in the unsold cards. A buy plays the forge animation,
 * whose Forge event plays effects and starts forging on the card held in
 * ButtonBuyEquipment.IsBuying; a denied payment plays a deny animation when the current one may be
 * cut. Once the equipment popup closes with every melee and ranged set bought, the smith gets a
 * Complete dialog line.
 */
using Hero;
using TorsaRen;
using TorsaRen.UI;
using System;
using UnityEngine;
using Zenject;

namespace Town
{
    public class MainBlacksmith : MainBase
    {
        private GameObject ui;
        private ButtonNavigate buttonBack;
        private ButtonBuyEquipment[] buttonsBuy;
        private NpcTown npc;
        private resources.Money money;
        private EquipmentState equipmentState;
        private PopupEquipment popupEquipment;

        [Inject]
        private void Init(resources.Money money, EquipmentState equipmentState, PopupEquipment popupEquipment)
        {
            this.money = money;
            this.equipmentState = equipmentState;
            this.popupEquipment = popupEquipment;
        }

        protected override void Start()
        {
            base.Start();
            Music.FadeInside(0.4f);
            Ambient.Play(AmbientId.Blacksmith1);
            Ambient.Play(AmbientId.Blacksmith2);
            buttonBack  = gameObject.GetComponentNamed<ButtonNavigate>("ButtonBack");
            // Without the includeInactive argument, inactive cards are not collected or wired.
            buttonsBuy  = gameObject.GetComponentsInChildren<ButtonBuyEquipment>();
            ui          = gameObject.GetComponentNamed<Transform>("UI").gameObject;
            npc         = gameObject.GetComponentInChildren<NpcTown>(true);

            ui.gameObject.SetActive(true);
            buttonBack.Interactable = canInteract;
            foreach (ButtonBuyEquipment buyBtn in buttonsBuy)
            {
                buyBtn.Bought += onBuy;
                buyBtn.Interactable = canInteract;
            }


            money.Denied += onDenied;
            popupEquipment.Closed += onPopUpClosed;

            npc.Anim.AddEventAction("ForgeInit", onForgeInit);
            npc.Anim.AddEventAction("Forge", onForge);
            // Sold-out cards are skipped and get no entrance animation.
            for (int i = 0; i < buttonsBuy.Length; i++)
                if (!buttonsBuy[i].SoldOut)
                    UIAnimation.CardIn(i + 2, buttonsBuy[i], 0.7f);
        }

        private bool canInteract()
        {
            // Buttons stay locked from a buy until the popup closes and clears IsBuying, and
            // during any forge animation.
            return ButtonBuyEquipment.IsBuying == null && !npc.Anim.IsPlayingType("forge");
        }

        private void onBuy(ButtonBuy btn)
        {
            npc.Anim.Play("forge", false, npc.Idle);
            ForceClick.Instance.Close();
        }


        private void onDenied()
        {
            if (npc.Anim.CanBeCut)
                npc.Anim.Play("deny", false, npc.Idle);
        }

        private void onForge()
        {
            Particles.Play(ParticleId.Forge, npc.Anim.BonePointPos);
            npc.Anim.PulseSlot<string>("Anvil", Color.white, 0.8f, 0.4f);
            Sfx.Play("ImpactForge");
            // IsBuying must be non-null here; the card sets it in onBuySuccess and clears it when
            // the popup closes.
            ButtonBuyEquipment.IsBuying.StartForge();
        }

        private void onForgeInit()
        {
            Sfx.Play("Swing", 0.8f);
        }

        private void onPopUpClosed()
        {
            // Armor cards are not counted toward the Complete line.
            if (equipmentState.HasBoughtAll(EquipmentCategory.Melee) && 
                equipmentState.HasBoughtAll(EquipmentCategory.Range))
            {
                DialogState.Instance.AddLine(NpcTownId.Blacksmith, "Complete");
            }
        }

        protected override void OnDestroy()
        {
            // These checks cover an object destroyed before Start ran, when buttonsBuy is still
            // null.
            if (popupEquipment != null)
                popupEquipment.Closed -= onPopUpClosed;
            if (money != null)
                money.Denied -= onDenied;
            if (buttonsBuy != null)
                foreach(var btn in buttonsBuy)
                    btn.Bought -= onBuy;
        }
	}
}

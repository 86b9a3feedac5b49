/*
 * Collects the hero's combat buttons and flute bar from its children in Awake and exposes them to
 * other combat code. It starts with the skill panel shown and the flute panel hidden.
 * SwitchFlutePanel slides between the two panels, and UpdateView lays out the bow, block and dodge
 * buttons in a row.
 */
using UnityEngine;
using Hero;
using TorsaRen;
using TorsaRen.UI;
using DG.Tweening;
using System.Collections.Generic;

namespace Combat
{
	public class HeroUI : SGUIElement
	{
		private SGUIElement skillPanel;

        private SGUIElement flutePanel;

		public ButtonAction[] BtnActions { get; private set; }

		public Dictionary<SkillId, ButtonAction> BtnActionsById { get; private set; }

		public ButtonNote[] BtnNotes { get; private set; }

		public ButtonActionInstant BtnBlock { get; private set; }

		public ButtonActionInstant BtnDodge { get; private set; }

		public ButtonActionInstant BtnAtkBow { get; private set; }

		public ButtonItem[] BtnItems { get; private set; }

        public Bar FluteBar { get; private set; }

		protected override void Awake()
		{
			base.Awake();

			BtnActionsById = new Dictionary<SkillId, ButtonAction>();
			skillPanel = gameObject.GetComponentNamed<SGUIElement>("SkillPanel");
            flutePanel = gameObject.GetComponentNamed<SGUIElement>("FlutePanel");
			BtnActions = gameObject.GetComponentsInChildren<ButtonAction>(true);
			BtnNotes = gameObject.GetComponentsInChildren<ButtonNote>(true);
			BtnItems = gameObject.GetComponentsInChildren<ButtonItem>(true);
			BtnBlock = gameObject.GetComponentNamed<ButtonActionInstant>("Block");
			BtnDodge = gameObject.GetComponentNamed<ButtonActionInstant>("Dodge");
			BtnAtkBow = gameObject.GetComponentNamed<ButtonActionInstant>("AtkBow");
            FluteBar = gameObject.GetComponentNamed<Bar>("FluteBar");

            skillPanel.Enable();
            flutePanel.Enable();
			flutePanel.Disable();
		}

        public void SwitchFlutePanel()
        {
            // The skill panel's visibility sets the direction: the hidden panel slides in with a
            // -300 offset over 0.25 s, while the shown one slides out in 0.2 s.
            bool onSkills = skillPanel.Visible;

            UIAnimation.PanelBottomIn(onSkills ? flutePanel : skillPanel, -300, 0.25f);
            UIAnimation.PanelBottomOut(onSkills ? skillPanel : flutePanel, -300, 0.2f);
        }

		public void UpdateView()
		{
			List<IDisplay> disp = new List<IDisplay>();
			disp.Add(BtnAtkBow);
			disp.Add(BtnBlock);
			disp.Add(BtnDodge);

			// The buttons are spaced 80 units apart on X and all take the block button's current
			// height.
			const float bigStep = 80;
			UIHelper.DistributeX(disp, bigStep, new Vector2(0, BtnBlock.transform.localPosition.y), false, false);
		}
	}
}

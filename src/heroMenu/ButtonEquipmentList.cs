/*
 * Builds the grid of equipment buttons for each category and relays their click, enter and exit
 * events to listeners. Zenject's Init creates one list per category and finds three page
 * containers per category by name. It then creates and positions one button per part per set.
 * UpdateButtonState refreshes every button from EquipmentState, and runs on each OnEnable.
 * UpdateSelection highlights the buttons whose attachment is worn by a given skin. OnDestroy
 * removes the relay handlers added when the buttons were made.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using System.Collections.Generic;
using TorsaRen.UI;
using Hero;
using TorsaRen;

namespace heroMenu
{
    public class ButtonEquipmentList : SGUIElement
    {
        public delegate void EquipmentHandler(ButtonEquipment btn);
        public event EquipmentHandler ClickEquipment, EnterEquipement, ExitEquipment;

        /// <summary>
        /// Buttons wrap after six per row.
        /// </summary>
        public const int NbColumns = 6;
        /// <summary>
        /// Vertical spacing between button rows.
        /// </summary>
        private const float IntervalY = 93f;
        private const float posX = 230f;
        private const float posY = 271f;
        public Dictionary<EquipmentCategory, List<ButtonEquipment>> Buttons
        {
            get;
            private set;
        }
        private Dictionary<string, RectTransform> containers;

        private EquipmentState equipmentState;
        private ButtonEquipment.Factory btnEquipmentFactory;

        [Inject]
        private void Init(ButtonEquipment.Factory btnEquipmentFactory, EquipmentState equipmentState)
        {
            this.btnEquipmentFactory = btnEquipmentFactory;
            this.equipmentState = equipmentState;

            Buttons = new Dictionary<EquipmentCategory, List<ButtonEquipment>>();
            containers = new Dictionary<string, RectTransform>();
            foreach (EquipmentCategory cat in SGUtils.EnumToArray<EquipmentCategory>())
            {
                Buttons.Add(cat, new List<ButtonEquipment>());
                // Containers are keyed by the category string plus page numbers 1 to 3. The
                // GameObjects are found by the name category + "Page" + number.
                containers.Add(cat.Str() + 1, gameObject.GetComponentNamed<RectTransform>(cat + "Page" + 1, true));
                containers.Add(cat.Str() + 2, gameObject.GetComponentNamed<RectTransform>(cat + "Page" + 2, true));
                containers.Add(cat.Str() + 3, gameObject.GetComponentNamed<RectTransform>(cat + "Page" + 3, true));
            }
            // Creation order sets the order of each category list, which GetFirstOwnedWeapon
            // walks.
            createButtons(SetPart.ArmorParts, EquipmentCategory.Armor);
            createButtons(SetPart.MeleeParts, EquipmentCategory.Melee);
            createButtons(SetPart.RangeParts, EquipmentCategory.Range);
            createButtonsRing(SetPart.RingsParts, EquipmentCategory.Ring);
        }
        private float intervalX { get { return 92f; } } //amount of space between the buttons on X axis
        /// <summary>
        /// The button is created, assigned its id, stored under its category and wired to the relay
        /// handlers.
        /// </summary>
        private ButtonEquipment newButton(EquipmentCategory tab, string part, SetId set)
        {
            var button = btnEquipmentFactory.Create();
            button.Set(new EquipmentIds(part, set));
            Buttons[tab].Add(button);
            button.Clicked += onClick;
            button.Entered += onEnter;
            button.Exited += onExit;
            return button;
        }

        private void createButtons(string[] parts, EquipmentCategory tab)
        {
            RectTransform container = null;
            Vector2 position = new Vector2();
            for (int pId = 0; pId < parts.Length; pId++)
            {
                for (int i = 0; i < EquipmentData.NbSet; i++)
                {
                    // Each part is one row, and sets spill across pages of six. For set index i,
                    // the page is 1 + i/6 and the column is i minus (page-1)*6. For example, i = 8
                    // and pId = 2 give page 2, x = -230 + 92*2 = -46, y = 271 - 93*2 = 85.
                    if (tab == EquipmentCategory.Melee || tab == EquipmentCategory.Armor)
                    {
                        var columns = 1 + (i / NbColumns);
                        container = containers[tab.Str() + columns];
                        position = new Vector2(-230f + (intervalX * (i - ((columns - 1) * NbColumns))),
                        271f - (IntervalY * pId));
                    }
                    else if (tab == EquipmentCategory.Range)
                    {
                        // All ranged buttons go on page 1. Bows start at y 228 and other parts at
                        // -52, wrapping into a new row every six sets. For example, a Bow with i =
                        // 7 lands at x = -138, y = 135.
                        float Yoffset = parts[pId] == "Bow"?228 : -52;
                        var columns = i / NbColumns;
                        container = containers[tab.Str() + 1];
                        position = new Vector2(-230f + (intervalX * (i - ((columns) * NbColumns))),
                        Yoffset - (IntervalY * columns));
                    }
                    newButton(tab, parts[pId], (SetId)i).Display.Set(container, position, Vector3.one, -999.9f, true);
                }
            }
        }
        private void createButtonsRing(string[] parts, EquipmentCategory tab)
        {
            // Rings share one running counter across all sets and parts, so they fill page 1 in
            // rows of six. For example, counter 7 gives x = -138, y = 178.
            int counter = 0;
            for (int i = 0; i < EquipmentData.NbSet; i++)
            {
                for (int pId = 0; pId < parts.Length; pId++)
                {
                    var columns = counter / NbColumns;
                    Vector2 position = new Vector2(-230f + (intervalX * (counter - ((columns) * NbColumns))),
                    271f - (IntervalY * columns));
                    newButton(EquipmentCategory.Ring, parts[pId], (SetId)i).Display.Set(containers[tab.Str() + 1], position, Vector3.one, -999.9f, true);
                    counter++;
                }
            }
        }
    
        /// <summary>
        /// Returns the first owned melee button in creation order (part first, then set), or null
        /// if none is owned.
        /// </summary>
        public ButtonEquipment GetFirstOwnedWeapon()
        {
            foreach (ButtonEquipment btn in Buttons[EquipmentCategory.Melee])
            {
                if (equipmentState.Get(btn.Id.Attachment).Owned)
                {
                    return btn;
                }
            }
            return null;
        }
        private void onClick(SGButton b)
        {
            if (ClickEquipment != null) ClickEquipment((ButtonEquipment)b);
        }
        private void onEnter(SGButton b)
        {
            if (EnterEquipement != null) EnterEquipement((ButtonEquipment)b); ;
            // Entering a button while the left mouse button is held also counts as a click, so
            // dragging across buttons selects them.
            if (Input.GetMouseButton(0) && ClickEquipment != null)
            {
                ClickEquipment((ButtonEquipment)b);
            }
        }
        private void onExit(SGButton b)
        {
            if (ExitEquipment != null) ExitEquipment((ButtonEquipment)b);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the handlers added in newButton.
            foreach (List<ButtonEquipment> btnCat in Buttons.Values)
            {
                foreach (ButtonEquipment btn in btnCat)
                {
                    btn.Clicked -= onClick;
                    btn.Entered -= onEnter;
                    btn.Exited -= onExit;
                }
            }
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            // Ownership, level and new flags are refreshed every time the list is shown.
            UpdateButtonState();
        }
        public void UpdateButtonState()
        {
            foreach (List<ButtonEquipment> btnCat in Buttons.Values)
            {
                foreach (ButtonEquipment btn in btnCat)
                {
                    btn.UpdateState(equipmentState.Get(btn.Id.Full));
                }
            }
        }
        public void UpdateSelection(AnimationSpine.SoulSkin skin)
        {
            foreach (List<ButtonEquipment> btnCat in Buttons.Values)
            {
                foreach (ButtonEquipment btn in btnCat)
                {
                    // Each button is cleared first, so only currently worn pieces end up selected.
                    btn.SetSelection(false);
                    if (!btn.Id.Part.StartsWith("Ring"))
                    {
                        btn.SetSelection(btn.Id.Attachment == skin.GetAttachment(btn.Id.Slot));
                    }
                    else
                    {
                        // A ring is selected when it is worn in any of the ring slots Ring1
                        // through NbSlot.
                        for (int i = 1; i <= RingStats.Instance.NbSlot; i++)
                        {
                            if (btn.Id.Attachment == skin.GetAttachment("Ring" + i))
                            {
                                btn.SetSelection(true);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}

/*
 * Manages a row of tabs where selecting one button shows its content and hides every other tab's.
 * Tab clicks, the optional next and prev buttons, and Switch all lead to switchTab. switchTab sets
 * CurrTab, toggles each entry, fires Switched, moves an optional cursor to the button's x, and
 * refreshes the next and prev button states. Awake subscribes the click handlers and selects index
 * 0, and OnDestroy unsubscribes them. PageSystemOn controls whether next and prev are usable at
 * all.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TorsaRen.UI
{
    public class TabSystem : SGBehaviour
    {
        [SerializeField] Transform cursor;
        /// <summary>
        /// List order defines the indices used by Switch and by next and prev.
        /// </summary>
        [SerializeField] List<ButtonTabStru> tabs;

        [SerializeField] SGButton next;
        [SerializeField] SGButton prev;

        /// <summary>
        /// Built lazily from Tabs on first access and then cached, so later changes to the list are
        /// not reflected.
        /// </summary>
        SGButton[] buttons;
        bool pageSystemOn = true;


        //	EVENTS

        public event Action Switched;
        public event Action ClickedTab;


        //	SETTER / GETTER

        public List<ButtonTabStru> Tabs { get { return tabs; } }

        public SGButton[] Buttons
        {
            get
            {
                if (buttons == null)
                {
                    buttons = new SGButton[Tabs.Count];
                    int count = 0;
                    foreach (ButtonTabStru tab in Tabs)
                    {
                        buttons[count] = tab.btn;
                        count++;
                    }
                }

                return buttons;
            }
        }

        public SGButton Next { get { return next; } }
        public SGButton Prev { get { return prev; } }
        public ButtonTabStru CurrTab { get; set; }

        public bool PageSystemOn
        {
            get
            {
                return pageSystemOn;
            }

            set
            {
                pageSystemOn = value;
                // Changing the flag refreshes both buttons right away instead of waiting for the
                // next tab switch.
                if (prev) prev.UpdateStateOnOff(canClickPrev(), false);
                if (next) next.UpdateStateOnOff(canClickNext(), false);
            }
        }


        // AWAKE

        protected override void Awake()
        {
            base.Awake();

            foreach (ButtonTabStru tab in tabs)
            {
                if (tab.btn != null)
                    tab.btn.Clicked += onClickTab;
                // Every tab starts deactivated, so only the one Switch selects below ends up
                // shown.
                tab.SetActive(false);
            }

            if (next)
                next.Clicked += onClickNext;
            if (prev)
                prev.Clicked += onClickPrev;

            // Interactable receives the predicate methods rather than their current results, so
            // they are evaluated whenever it is read.
            if (next)
                next.Interactable = canClickNext;
            if (prev)
                prev.Interactable = canClickPrev;

            // fireEvent is true here, so Switched is raised during Awake as well.
            Switch(0, true);
        }


        //  ON CLICK

        void onClickNext(SGButton b)
        {
            // If CurrTab is null, IndexOf returns -1, so next selects index 0. Indices outside the
            // list are ignored by Switch.
            Switch(tabs.IndexOf(CurrTab) + 1);
            b.ApplyFXExit();
        }

        void onClickPrev(SGButton b)
        {
            Switch(tabs.IndexOf(CurrTab) - 1);
            b.ApplyFXExit();
        }

        void onClickTab(SGButton b)
        {
            switchTab(b);
            // ClickedTab is raised only for direct tab clicks, after Switched.
            if (ClickedTab != null)
                ClickedTab();
        }


        //  DESTROY

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (next != null)
                next.Clicked -= onClickNext;
            if (prev != null)
                prev.Clicked -= onClickPrev;

            foreach (ButtonTabStru tab in tabs)
            {
                if (tab.btn != null)
                    tab.btn.Clicked -= onClickTab;
            }
        }


        //  SWITCH TAB

        void switchTab(SGButton b, bool fireEventSwitched = true)
        {
            foreach (ButtonTabStru bts in tabs)
            {
                // Buttons are compared by reference. A button matching no entry leaves every tab
                // inactive, and CurrTab keeps its old value.
                if (b == bts.btn)
                {
                    CurrTab = bts;
                    bts.SetActive(true);
                }
                else
                    bts.SetActive(false);
            }

            if (fireEventSwitched && Switched != null)
                Switched();

            // Only the cursor's local x follows the button; its y is left unchanged.
            if (cursor != null && b != null)
                cursor.SetLocalX(b.transform.localPosition.x);

            if (prev) prev.UpdateStateOnOff(canClickPrev(), false);
            if (next) next.UpdateStateOnOff(canClickNext(), false);
        }

        bool canClickNext()
        {
            // For example, with three tabs and the current one at index 2, next is off.
            return (pageSystemOn && tabs.IndexOf(CurrTab) < tabs.Count - 1);
        }

        bool canClickPrev()
        {
            return (pageSystemOn && tabs.IndexOf(CurrTab) > 0);
        }

        public void Switch(int index, bool fireEvent = true)
        {
            // Indices outside the list are ignored silently.
            if (index >= 0 && index < tabs.Count)
                switchTab(tabs[index].btn, fireEvent);
        }
    }


    [Serializable]
    public class ButtonTabStru
    {
        public SGButton btn;
        public GameObject tab;

        public void SetActive(bool active)
        {
            if (btn) btn.UpdateStateOnOff(active, false);
            if (tab) tab.gameObject.SetActive(active);
        }
    }
}

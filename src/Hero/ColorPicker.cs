/*
 * Builds a 3 by 10 grid of color buttons from one template child and reports colors through
 * OnChange. Hovering a button previews its color, and leaving the picker area restores the
 * selected Color. Selecting a button stores its color, forwards it to an optional Child picker and
 * raises OnChange. Buttons exists only after Awake, so Init, ForceSelectButton and RandomizeColor
 * need Awake to have run.
 */
using TorsaRen;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TorsaRen.UI;

namespace Hero
{
    public class ColorPicker : SGBehaviour
    {
        //Nested Types
        public delegate void ColorHandler(Color color);

        //Properties
        public event ColorHandler OnChange;
        public Color Color { get; private set; }
        public List<ButtonColor> Buttons { get; private set; }
        public ColorPicker Child { get; set; }

        //Members
        private SGButtonGroup btnGroup;
        private MouseListener mouseListener;


        //Methods
        protected override void Awake()
        {
            this.btnGroup = GetComponent<SGButtonGroup>();
            this.mouseListener = GetComponent<MouseListener>();

            ButtonColor btn = gameObject.GetComponentInChildren<ButtonColor>(true);
            Vector3 startPos = btn.transform.localPosition;
            Buttons = new List<ButtonColor>();

            int count = 0;
            for (int j = 0; j < 3; j++)
            {
                for (int i = 0; i < 10; i++)
                {
                    ButtonColor button = Instantiate(btn);
                    Buttons.Add(button);
                    button.transform.SetParent(btn.transform.parent);
                    button.transform.localScale = Vector3.one;
                    // Row-major layout: the button at row j, column i sits 40·i right and 48·j
                    // down from the template and takes palette entry j·10 + i. For example, row 1,
                    // column 2 is offset (80, -48) and gets entry 12.
                    button.transform.localPosition = startPos + new Vector3(40 * i, -48 * j);
                    button.SetColor(ColorPalette.Colors[count]);
                    button.Entered += this.onEnter;
                    count++;
                }
            }

            this.btnGroup.OnSelect += this.onSelect;
            // The template serves only as a prototype and is removed once cloned, leaving the
            // clones in its place.
            Destroy(btn.gameObject);

            mouseListener.Exit += onExit;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The null checks cover destruction before Awake finished assigning these.
            if (this.btnGroup != null)
            {
                this.btnGroup.OnSelect -= this.onSelect;
            }

            if (this.mouseListener != null)
            {
                this.mouseListener.Exit -= onExit;
            }

            if (Buttons != null)
            {
                foreach (ButtonColor btn in Buttons)
                {
                    btn.Entered -= this.onEnter;
                }
            }
        }

        public void ForceSelectButton(Color color)
        {
            foreach (ButtonColor btn in Buttons)
            {
                // Uses exact Color equality, so only a color taken from the same palette entry
                // matches.
                if (btn.Color == color)
                {
                    this.btnGroup.Select(btn);
                }
            }
        }

        public void Init()
        {
            // Selects palette entry 0.
            this.btnGroup.Select(Buttons[0]);
        }

        private void onEnter(SGButton btn)
        {
            if (OnChange != null)
            {
                OnChange(((ButtonColor)btn).Color);
            }
        }

        private void onExit(GameObject go)
        {
            if (OnChange != null)
            {
                // Mouse exit reverts any hover preview to the selected color.
                OnChange(Color);
            }
            
        }

        private void onSelect(SGButton btn)
        {
            Color = ((ButtonColor)btn).Color;
            if (Child != null)
            {
                // The child picker is synced to the same color before listeners hear about the
                // change.
                Child.ForceSelectButton(Color);
            }
            if (OnChange != null)
            {
                OnChange(Color);
            }
        }

        public void RandomizeColor()
        {
            this.btnGroup.Select(Buttons.GetRandom());
        }

        public void SetAvailable(bool available)
        {
            // Toggles the MouseListener component that raises the Exit event.
            this.mouseListener.enabled = available;
        }
    }
}

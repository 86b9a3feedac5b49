/*
 * A UI money display. SetValue stores the amount and refreshes the formatted text and the big tier
 * icon, finding both child elements on first use.
 */
using TorsaRen;
using UnityEngine;
using UnityEngine.UI;

namespace resources {
    public class MoneyBox : TorsaRen.UI.SGUIElement {
        private Image icon;
        /// <summary>
        /// The inspector limits this to 0 to 2 decimals. The setter accepts any value.
        /// </summary>
        [SerializeField, Range(0, 2)] private int nbDecimal = 2;

        public int NbDecimal {
            set { nbDecimal = value; }
        }

        public float Value { get; private set; }

        public void DisplayBuyFail() {
            UIAnimation.ResourceDenied(this, icon, Text);
        }

        private void setRefs() {
            icon = gameObject.GetComponentNamed<Image>("Icon", true);
            Text = gameObject.GetComponentNamed<Text>("Value", true);
        }

        public void SetForCard(RectTransform parent) {
            // Places the box centered below the parent card, half its height plus 38 units down.
            Display.Set(parent, new Vector3(0, -parent.sizeDelta.y * 0.5f - 38), rotationZ: -999.9f, asOrigin: true);
        }

        public void SetValue(float value) {
            Value = value;
            update();
        }

        private void update() {
            // The child references are only looked up on the first update.
            if (icon == null) setRefs();
            Text.text = MoneyHelper.FormatString(Value, string.Empty, nbDecimal);
            icon.sprite = MoneyHelper.GetCurrencyIcon(Value, true);
        }
    }
}

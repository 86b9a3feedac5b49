/*
 * Wraps a UI Text: Awake caches it and an optional DynamicOutlineUI from the same GameObject and
 * records the starting text color, which ResetColor restores after other code changes the color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using DG.Tweening;

namespace TorsaRen.UI
{
    public class SGText : SGBehaviour
    {
        public Color ColorBase { get; set; }
        public Text Text { get; set; }
        public DynamicOutlineUI DynamicOutline { get; set; }

        protected override void Awake()
        {
            base.Awake();

            this.Text = GetComponent<Text>();
            this.DynamicOutline = this.GetComponent<DynamicOutlineUI>();
            this.ColorBase = this.Text.color;
        }

        public void ResetColor()
        {
            this.Text.color = this.ColorBase;
        }

    }
}

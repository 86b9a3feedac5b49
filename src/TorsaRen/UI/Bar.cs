/*
 * Drives a UI progress bar from a current and a maximum value. Set, Curr and Max store the values
 * and call update, which writes the label and then resizes the bar by the ratio curr/max, flipped
 * to 1 minus the ratio when reversedFill is set. The ratio sets the rect width against the width
 * captured in Awake, the X scale, or Image.fillAmount passed through restrictFillAmount, tweened
 * over smoothDuration unless smoothing is skipped. Awake must run before the first update, since
 * it finds the child parts and stores the full width.
 */
namespace TorsaRen.UI
{
    using DG.Tweening;
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    using UnityEngine.UI;

    [Serializable]
    public class Bar : SGUIElement
    {
        [Header("Bar"), SerializeField]
        private Image bar;
        [SerializeField]
        private BarFillMode barFillMode;
        [SerializeField]
        private Ease smoothEase;
        /// <summary>
        /// At 0 or below every change snaps instead of tweening.
        /// </summary>
        [SerializeField]
        private float smoothDuration = 0.1f;
        /// <summary>
        /// When false, a drop to exactly 0 snaps rather than tweening down.
        /// </summary>
        [SerializeField]
        private bool smoothBackToZero;
        /// <summary>
        /// Used only in FillAmount mode, and ignored when IsZero.
        /// </summary>
        [SerializeField, Tooltip("Value between which fill amount will be restricted.")]
        private Couple restrictFillAmount = new Couple(0f, 1f);
        [SerializeField]
        private bool reversedFill;
        [Header("Text"), SerializeField]
        private Text textBar;
        [SerializeField]
        private TextDisplayMode textDisplayMode;
        [SerializeField]
        private TextRoundMode roundMode;
        [SerializeField]
        private string prefix;
        [SerializeField]
        private string suffix;
        private float curr;
        private float max;
        /// <summary>
        /// -1 leaves the current and max label values unrounded.
        /// </summary>
        [SerializeField]
        private int nbDecimal = -1;
        private string tweenBar;
        private string tweenColorId;
        /// <summary>
        /// Full bar width from the layout, captured in Awake before the width is zeroed.
        /// </summary>
        private float barWidthBase;

        public Image BarImage =>
            this.bar;

        public float SmoothDuration
        {
            set => 
                this.smoothDuration = value;
        }

        public Couple RestrictFillAmount =>
            this.restrictFillAmount;

        public Text TextBar =>
            this.textBar;

        public int NbDecimal
        {
            get => 
                this.nbDecimal;
            set => 
                this.nbDecimal = value;
        }

        public string Prefix
        {
            get => 
                this.prefix;
            set => 
                this.prefix = value;
        }

        public string Suffix
        {
            get => 
                this.suffix;
            set => 
                this.suffix = value;
        }

        /// <summary>
        /// Write-only; changes the value and redraws with smoothing allowed.
        /// </summary>
        public float Curr
        {
            set
            {
                this.curr = value;
                this.update(false);
            }
        }

        public float Max
        {
            get => 
                this.max;
            set
            {
                this.max = value;
                this.update(false);
            }
        }

        public float Width =>
            this.bar.rectTransform.Width();

        /// <summary>
        /// Compares raw values, so 0 of 0 counts as full.
        /// </summary>
        public bool Full =>
            this.curr >= this.max;

        protected override void Awake()
        {
            base.Awake();
            if (this.bar == null)
            {
                // Falls back to child components named Bar and Text when they are not wired in the
                // inspector.
                this.bar = base.gameObject.GetComponentNamed<Image>("Bar", true);
            }
            if (this.textBar == null)
            {
                this.textBar = base.gameObject.GetComponentNamed<Text>("Text", true);
            }
            if (this.bar.material != null)
            {
                // Copies the material so PulseColor changes only this bar and not every image
                // sharing the asset.
                this.bar.material = new Material(this.bar.material);
            }
            if (this.barFillMode == BarFillMode.Width)
            {
                this.barWidthBase = this.bar.rectTransform.sizeDelta.x;
                // Width mode starts empty by zeroing the width after recording it; Scale mode
                // leaves the scale as authored.
                this.bar.rectTransform.sizeDelta = new Vector2(0f, this.bar.rectTransform.sizeDelta.y);
            }
            else if (this.barFillMode == BarFillMode.FillAmount)
            {
                this.bar.fillAmount = 0f;
            }
        }

        public void PulseColor(Color pulseColor, float intensity, float duration)
        {
            if (this.bar.material)
            {
                // Only runs when the bar has a material, which Awake has already copied.
                EffectHelper.Pulse(this.bar.material, pulseColor, intensity, duration, Ease.Linear, null);
            }
        }

        public void Set(float curr, float max, bool skipSmoothing = false)
        {
            this.curr = curr;
            this.max = max;
            this.update(skipSmoothing);
        }

        public void Set(Completion completion, bool skipSmoothing = false)
        {
            this.Set(completion.Current, completion.Total, skipSmoothing);
        }

        public override string ToString() => 
            "Bar progress : " + this.curr + "/" + this.max;

        private void update(bool skipSmoothing = false)
        {
            // A max of 0 skips the whole redraw, label included, which also avoids dividing by
            // zero.
            if (this.max != 0f)
            {
                // Not clamped: 30 of 120 gives 0.25, reversed 0.75, and 150 of 100 gives 1.5.
                float num = this.curr / this.max;
                if (this.reversedFill)
                {
                    num = 1f - num;
                }
                if (this.textBar != null)
                {
                    float value = this.curr;
                    float num3 = this.max;
                    // Rounding touches only the label values; the bar still uses the raw ratio.
                    if (this.roundMode == TextRoundMode.Closest)
                    {
                        value = (this.nbDecimal != -1) ? Maths.RoundDecimals(this.nbDecimal, this.curr) : this.curr;
                        num3 = (this.nbDecimal != -1) ? Maths.RoundDecimals(this.nbDecimal, this.max) : this.max;
                    }
                    else if (this.roundMode == TextRoundMode.RoundDown)
                    {
                        value = (this.nbDecimal != -1) ? Maths.RoundFloorDecimal(this.nbDecimal, this.curr) : this.curr;
                        num3 = (this.nbDecimal != -1) ? Maths.RoundFloorDecimal(this.nbDecimal, this.max) : this.max;
                    }
                    else if (this.roundMode == TextRoundMode.RoundUp)
                    {
                        value = (this.nbDecimal != -1) ? Maths.RoundUpDecimal(this.nbDecimal, this.curr) : this.curr;
                        num3 = (this.nbDecimal != -1) ? Maths.RoundUpDecimal(this.nbDecimal, this.max) : this.max;
                    }
                    string str = TextFormat.USNumber(value);
                    // The percent and ratio labels use the possibly reversed ratio, so 30 of 120
                    // reads 25%, or 75% with reversedFill, subject to rounding.
                    float num4 = Maths.RoundDecimals(this.nbDecimal, num);
                    if (this.textDisplayMode == TextDisplayMode.CurrAndMax)
                    {
                        // The suffix follows both numbers, and max is printed as a plain float
                        // rather than through USNumber.
                        this.textBar.text = this.prefix + str + this.suffix + "/" + num3 + this.suffix;
                    }
                    else if (this.textDisplayMode == TextDisplayMode.CurrOnly)
                    {
                        this.textBar.text = this.prefix + str + this.suffix;
                    }
                    else if (this.textDisplayMode == TextDisplayMode.Percent)
                    {
                        this.textBar.text = this.prefix + (num4 * 100f) + "%" + this.suffix;
                    }
                    else if (this.textDisplayMode == TextDisplayMode.Ratio)
                    {
                        this.textBar.text = this.prefix + num4 + this.suffix;
                    }
                    else if (this.textDisplayMode == TextDisplayMode.None)
                    {
                        this.textBar.text = string.Empty;
                    }
                }
                DOTween.Kill(this.tweenBar, false);
                // Smooths only with a positive duration, and not when curr is 0 unless
                // smoothBackToZero; skipSmoothing overrides both.
                bool flag = (this.smoothDuration > 0f) && ((this.curr != 0f) || this.smoothBackToZero);
                if (skipSmoothing)
                {
                    flag = false;
                }
                if (this.barFillMode == BarFillMode.Width)
                {
                    // Keeps the height; with ratio 0.25 and a base width of 400 the width becomes
                    // 100.
                    Vector2 endValue = new Vector2(num * this.barWidthBase, this.bar.rectTransform.sizeDelta.y);
                    if (flag)
                    {
                        this.bar.rectTransform.DOSizeDelta(endValue, this.smoothDuration, false).SetEase<Tweener>(this.smoothEase).SetId<Tweener>(this.tweenBar);
                    }
                    else
                    {
                        this.bar.rectTransform.sizeDelta = endValue;
                    }
                }
                else
                {
                    float num5;
                    if (this.barFillMode == BarFillMode.Scale)
                    {
                        if (flag)
                        {
                            this.bar.rectTransform.DOScaleX(num, this.smoothDuration).SetEase<Tweener>(this.smoothEase).SetId<Tweener>(this.tweenBar);
                        }
                        else
                        {
                            // Sets the X scale to the ratio directly, so a full bar uses scale 1.
                            this.bar.rectTransform.SetScaleX(num);
                        }
                    }
                    else if (this.barFillMode == BarFillMode.FillAmount)
                    {
                        // Passes the ratio through restrictFillAmount.ByRatio unless the couple
                        // IsZero, in which case the ratio is used as is.
                        num5 = !this.restrictFillAmount.IsZero ? this.restrictFillAmount.ByRatio(num, true) : num;
                        if (flag)
                        {
                            this.bar.DOFillAmount(num5, this.smoothDuration).SetEase<Tweener>(this.smoothEase).SetId<Tweener>(this.tweenBar);
                        }
                        else
                        {
                            this.bar.fillAmount = num5;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses what update resizes: rect width, X scale or Image fill amount.
        /// </summary>
        public enum BarFillMode
        {
            Width,
            Scale,
            FillAmount
        }

        /// <summary>
        /// Picks the label format; None clears the text.
        /// </summary>
        public enum TextDisplayMode
        {
            None,
            CurrAndMax,
            CurrOnly,
            Percent,
            Ratio
        }

        /// <summary>
        /// Applies only when nbDecimal is not -1.
        /// </summary>
        public enum TextRoundMode
        {
            Closest,
            RoundUp,
            RoundDown
        }
    }
}

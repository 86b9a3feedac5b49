// Replacement for DOTween's shortcut extensions (DOMove, DOScale, DOFade, DOColor, DOPunch..., DOShake..., DOKill) on the engine's types.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static TweenerCore<float, float, FloatOptions> F(object o, DOGetter<float> g, DOSetter<float> s, float end, float d)
            => DOTween.Make<float, FloatOptions>(o, g, s, end, d);
        static TweenerCore<Vector3, Vector3, VectorOptions> V(object o, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d)
            => DOTween.Make<Vector3, VectorOptions>(o, g, s, end, d);
        static TweenerCore<Vector2, Vector2, VectorOptions> V2(object o, DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float d)
            => DOTween.Make<Vector2, VectorOptions>(o, g, s, end, d);
        static TweenerCore<Color, Color, ColorOptions> C(object o, DOGetter<Color> g, DOSetter<Color> s, Color end, float d)
            => DOTween.Make<Color, ColorOptions>(o, g, s, end, d);
        static Color A(Color c, float a) { c.a = a; return c; }

        /// <summary>Rotation tween on euler angles; Fast takes the shortest way, the Add modes add to the current angles.</summary>
        static Tweener R(object o, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, RotateMode mode)
        {
            var t = V(o, g, s, end, d);
            // WorldAxisAdd and LocalAxisAdd only add the given euler angles to the current ones in
            // this stub, unlike DOTween, which applies them as a rotation around the world or the
            // local axes.
            if (mode == RotateMode.Fast) t.fixEnd = (a, b) => new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x), a.y + Mathf.DeltaAngle(a.y, b.y), a.z + Mathf.DeltaAngle(a.z, b.z));
            else if (mode != RotateMode.FastBeyond360) t.relative = true;
            return t;
        }

        /// <summary>Punch and shake: the value runs linearly through offsets from its start and ends back on it.</summary>
        static Tweener W(object o, DOGetter<Vector3> g, DOSetter<Vector3> s, float d, Vector3[] p)
        {
            var t = V(o, g, s, Vector3.zero, d);
            t.ease = Ease.Linear;
            t.custom = (start, e) =>
            {
                float f = Mathf.Clamp01(e) * (p.Length - 1);
                int i = Math.Min((int)f, p.Length - 2);
                return start + p[i] + (p[i + 1] - p[i]) * (f - i);
            };
            return t;
        }

        static Vector3[] Punch(Vector3 punch, int vibrato, float elasticity)
        {
            int n = Math.Max(vibrato, 1) + 1;
            var p = new Vector3[n + 1];
            for (int i = 1; i < n; i++) p[i] = punch * ((1f - (float)(i - 1) / n) * (i % 2 == 1 ? 1f : -elasticity));
            return p;
        }

        static Vector3[] Shake(float d, Vector3 strength, int vibrato, float randomness, bool fadeOut, bool ignoreZ)
        {
            int n = Math.Max((int)(vibrato * d), 2);
            var p = new Vector3[n + 1];
            float ang = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < n; i++)
            {
                ang += 180f + UnityEngine.Random.Range(-randomness, randomness);
                float k = fadeOut ? 1f - (float)i / n : 1f, r = ang * Mathf.Deg2Rad;
                p[i] = new Vector3(strength.x * Mathf.Cos(r), strength.y * Mathf.Sin(r), ignoreZ ? 0f : strength.z * UnityEngine.Random.Range(-1f, 1f)) * k;
            }
            return p;
        }

        // Transform
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => V(t, () => t.position, x => t.position = x, endValue, duration);
        /// <summary>
        /// The snapping argument is ignored by this stub, here and on every other shortcut that
        /// takes it, whereas DOTween rounds the tweened values to whole numbers when snapping is
        /// true.
        /// </summary>
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.position.x, x => { var v = t.position; v.x = x; t.position = v; }, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.position.y, x => { var v = t.position; v.y = x; t.position = v; }, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => V(t, () => t.localPosition, x => t.localPosition = x, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.localPosition.x, x => { var v = t.localPosition; v.x = x; t.localPosition = v; }, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.localPosition.y, x => { var v = t.localPosition; v.y = x; t.localPosition = v; }, endValue, duration);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => R(t, () => t.eulerAngles, x => t.eulerAngles = x, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => R(t, () => t.localEulerAngles, x => t.localEulerAngles = x, endValue, duration, mode);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => V(t, () => t.localScale, x => t.localScale = x, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
            => F(t, () => t.localScale.x, x => { var v = t.localScale; v.x = x; t.localScale = v; }, endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
            => F(t, () => t.localScale.y, x => { var v = t.localScale; v.y = x; t.localScale = v; }, endValue, duration);
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
            => W(t, () => t.localPosition, x => t.localPosition = x, duration, Punch(punch, vibrato, elasticity));
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => W(t, () => t.localEulerAngles, x => t.localEulerAngles = x, duration, Punch(punch, vibrato, elasticity));
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => W(t, () => t.localScale, x => t.localScale = x, duration, Punch(punch, vibrato, elasticity));
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => W(t, () => t.localPosition, x => t.localPosition = x, duration, Shake(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut, true));
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => W(t, () => t.localPosition, x => t.localPosition = x, duration, Shake(duration, strength, vibrato, randomness, fadeOut, false));
        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
            => W(t, () => t.localEulerAngles, x => t.localEulerAngles = x, duration, Shake(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut, false));

        // RectTransform
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
            => V2(t, () => t.anchoredPosition, x => t.anchoredPosition = x, endValue, duration);
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.anchoredPosition.x, x => { var v = t.anchoredPosition; v.x = x; t.anchoredPosition = v; }, endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
            => F(t, () => t.anchoredPosition.y, x => { var v = t.anchoredPosition; v.y = x; t.anchoredPosition = v; }, endValue, duration);
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
            => V2(t, () => t.sizeDelta, x => t.sizeDelta = x, endValue, duration);
        public static Tweener DOShakeAnchorPos(this RectTransform t, float duration, float strength = 100f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => W(t, () => t.anchoredPosition, x => t.anchoredPosition = x, duration, Shake(duration, new Vector3(strength, strength, 0f), vibrato, randomness, fadeOut, true));

        // Colours, fades and other values
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) => C(g, () => g.color, x => g.color = x, endValue, duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) => F(g, () => g.color.a, x => g.color = A(g.color, x), endValue, duration);
        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) => C(r, () => r.color, x => r.color = x, endValue, duration);
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) => F(r, () => r.color.a, x => r.color = A(r.color, x), endValue, duration);
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => F(g, () => g.alpha, x => g.alpha = x, endValue, duration);
        public static Tweener DOFillAmount(this Image i, float endValue, float duration) => F(i, () => i.fillAmount, x => i.fillAmount = x, endValue, duration);
        /// <summary>
        /// The richTextEnabled argument is ignored, and the text is cut by character count with no
        /// regard for rich text tags, whereas DOTween skips over such tags when the argument is
        /// true.
        /// </summary>
        public static Tweener DOText(this Text t, string endValue, float duration, bool richTextEnabled = true)
            => DOTween.Make<string, StringOptions>(t, () => t.text, x => t.text = x, endValue, duration);
        public static Tweener DOColor(this Material m, Color endValue, float duration) => C(m, () => m.color, x => m.color = x, endValue, duration);
        public static Tweener DOColor(this Material m, Color endValue, string property, float duration)
            => C(m, () => m.GetColor(property), x => m.SetColor(property, x), endValue, duration);
        public static Tweener DOFade(this Material m, float endValue, float duration) => F(m, () => m.color.a, x => m.color = A(m.color, x), endValue, duration);
        public static Tweener DOFloat(this Material m, float endValue, string property, float duration)
            => F(m, () => m.GetFloat(property), x => m.SetFloat(property, x), endValue, duration);
        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration) => F(c, () => c.orthographicSize, x => c.orthographicSize = x, endValue, duration);
        public static Tweener DOShakePosition(this Camera c, float duration, float strength = 3f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
            => W(c, () => c.transform.localPosition, x => c.transform.localPosition = x, duration, Shake(duration, new Vector3(strength, strength, 0f), vibrato, randomness, fadeOut, true));

        /// <summary>Kills every tween whose target is this object.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);
    }
}

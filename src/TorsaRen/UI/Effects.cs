/*
 * Plays preset press, release, hover and exit feedback on a UI element: scale and position tweens
 * on its transform and a flash on its material. Each Effects instance holds serialized preset
 * choices. The Apply methods look these up in EffectData's static tables and pass the FlashData or
 * TweenData to applyFlash and applyTween. Set supplies the transform, display and material they
 * act on and, with init true, a unique id that tags the tweens, so a new effect kills the
 * element's previous one without affecting other elements.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Collections.Generic;

namespace TorsaRen.UI
{
    [System.Serializable]
    public class Effects
    {
        /// <summary>
        /// Suffix for the tween ids. It stays null until Set is called with init true, and until
        /// then instances share the bare prefixes as ids.
        /// </summary>
        private string id;
        private SGDisplay display;
        private Transform trans;
        private Material material;

        [SerializeField]
        private EffectData.FlashType flashDown = EffectData.FlashType.None;
        [SerializeField]
        private EffectData.FlashType flashEnter = EffectData.FlashType.None;
        [SerializeField]
        private EffectData.TweenType tweenDown = EffectData.TweenType.None;
        [SerializeField]
        private EffectData.TweenType tweenUp = EffectData.TweenType.None;
        [SerializeField]
        private EffectData.TweenType tweenEnter = EffectData.TweenType.None;
        [SerializeField]
        private EffectData.TweenType tweenExit = EffectData.TweenType.None;

        /// <summary>
        /// True only when both the down and the enter flash are set to something other than None.
        /// </summary>
        public bool HasFlashEffect
        {
            get
            {
                return this.flashDown != EffectData.FlashType.None && this.flashEnter != EffectData.FlashType.None;
            }
        }

        private string TweenFlashId
        {
            get
            {
                return "TweenFlash" + this.id;
            }
        }

        private string TweenTransformId
        {
            get
            {
                return "TweenTransfrom" + this.id;
            }
        }


        /// <summary>
        /// Counter shared by all instances that keeps ids distinct: the first init gets effects0,
        /// the next effects1.
        /// </summary>
        private static int nb = 0;

        private void applyFlash(FlashData pFlash)
        {
            // Does nothing for a null preset (FlashType.None) or when no material has been set.
            if (pFlash != null && material != null)
            {
                if (this.material.HasProperty("_FlashAmount"))
                {
                    
                    // Stops the previous flash where it is, jumps _FlashAmount to the preset
                    // intensity and tweens it back to 0; Strong sets 0.5 and returns over 0.6 s.
                    // SetUpdate(true) keeps it running when Time.timeScale is 0.
                    DOTween.Kill(TweenFlashId, false);
                    this.material.SetFloat("_FlashAmount", pFlash.intensity);
                    this.material.DOFloat(0, "_FlashAmount", pFlash.duration).SetId(this.TweenFlashId).SetUpdate(true);

                }
                else
                {
                    Debug.LogWarning("Effects::Material of " + trans.gameObject.name + " hasn't a _FlashAmount property");
                }
            }
        }


        private void applyTween(TweenData tween)
        {
            // Does nothing for a null preset (TweenType.None) or before a transform has been set.
            if(tween!=null && trans!=null)
            {
                // Kills this element's running scale and move tweens without completing them, so
                // the new tween starts from the current state.
                DOTween.Kill(this.TweenTransformId, false);
                Vector3 scale = Vector3.zero;
                Vector3 pos = Vector3.zero;

                // In calls ResetScale on the display, then targets the origin scale times
                // scaleCoef and the origin position plus positionMod. Out targets the origin
                // values and never reads scaleCoef or positionMod. NormalPopM from an origin scale
                // of 1 goes to 1.35 over 0.2 s.
                if (tween.mode == TweenData.Mode.In)
                {
                    this.display.ResetScale();
                    scale = this.display.ScaleOrigin * tween.scaleCoef;
                    pos = this.display.PosOrigin + tween.positionMod;
                }
                else if (tween.mode == TweenData.Mode.Out)
                {
                    scale = this.display.ScaleOrigin;
                    pos = this.display.PosOrigin;
                }
                
                // Skips the scale tween when the transform already has the target scale. The move
                // runs only for presets built with doMove true, which are exactly the Offset ones.
                if (scale != this.trans.localScale)
                {
                    this.trans.DOScale(scale, tween.duration).SetEase(tween.ease).SetUpdate(true).SetId(this.TweenTransformId);
                }

                if (tween.doMove)
                {
                    // Tweens localPosition through a getter and setter; both tweens share
                    // TweenTransformId and ignore the time scale.
                    DOTween.To(() => this.trans.localPosition, i => this.trans.localPosition = i, pos, tween.duration).SetEase(tween.ease).SetUpdate<TweenerCore<Vector3, Vector3, VectorOptions>>(true).SetId(this.TweenTransformId);
                }
                
            }
        }

        /// <summary>
        /// Down and Enter play a tween and a flash, while Up and Exit play only a tween.
        /// </summary>
        public void ApplyDown()
        {
            this.applyTween(EffectData.TweenList[this.tweenDown]);
            this.applyFlash(EffectData.FlashList[this.flashDown]);
        }

        public void ApplyEnter()
        {
            this.applyTween(EffectData.TweenList[this.tweenEnter]);
            this.applyFlash(EffectData.FlashList[this.flashEnter]);
        }

        public void ApplyExit()
        {
            this.applyTween(EffectData.TweenList[this.tweenExit]);
        }

        public void ApplyUp()
        {
            this.applyTween(EffectData.TweenList[this.tweenUp]);
        }


        
        /// <summary>
        /// Can be called again with init false to change the targets while keeping the id already
        /// assigned.
        /// </summary>
        public void Set( Transform trans, SGDisplay display, Material material, bool init = false)
        {
            this.trans = trans;
            this.display = display;
            this.material = material;

            if (init)
            {
                this.id = "effects" + nb;
                nb++;
            }
        }

    }

    class EffectData
    {
        /// <summary>
        /// Unity serializes these fields by their integer value, so renumbering a member remaps
        /// choices already saved in scenes and prefabs, and new members need unused numbers.
        /// </summary>
        public enum TweenType { ElasticPop = 0, PunchBack = 16, PunchOut = 1, SlowBackOut = 2, SlowBounceOut = 3, QuickPopXs = 19, QuickPopS = 4, QuickPopM = 5, QuickPopL = 6, QuickPopOut = 7, NormalPopXs = 13, NormalPopS = 8, NormalPopM = 9, NormalPopL = 10, NormalPopOut = 20, NormalBackOut = 11, OffsetRight = 14, OffsetUpWorld = 17, OffsetUp = 21, OffsetUpSmall = 22, OffsetOut = 15, OffsetOutBack = 18, None = 12 }; 
        public enum FlashType { Discreet, Strong, None, Fast, Subtle }

        /// <summary>
        /// Filled once by the static constructor. Every enum value, None included, has an entry,
        /// with None mapped to null, so the Apply lookups find a key and the apply steps skip it.
        /// </summary>
        private static Dictionary<FlashType, FlashData> flashList;
        private static Dictionary<TweenType, TweenData> tweenList;

        public static Dictionary<FlashType, FlashData> FlashList
        {
            get { return flashList; }
        }

        public static Dictionary<TweenType, TweenData> TweenList
        {
            get { return tweenList; }
        }


        static EffectData()
        {
            flashList = new Dictionary<FlashType, FlashData>() {
                                                                 { FlashType.Subtle, new FlashData(0.08f,0.6f, Ease.Linear)},                                                       
                                                                 { FlashType.Discreet, new FlashData(0.2f, 0.6f, Ease.OutExpo)}, 
                                                                 { FlashType.Strong, new FlashData(0.5f, 0.6f, Ease.OutExpo)}, 
                                                                 { FlashType.Fast, new FlashData(0.10f, 0.35f, Ease.OutCubic)}, 
                                                                 { FlashType.None, null}, };

            // The first argument multiplies the origin scale for In presets; the Vector3, where
            // given, is the local position offset added for In presets.
            tweenList = new Dictionary<TweenType, TweenData>()  {
                                                                 { TweenType.ElasticPop, new TweenData(1.25f,0.5f,Ease.OutElastic,TweenData.Mode.In)},
                                                                 { TweenType.PunchOut, new TweenData(1f,0.3f,Ease.OutBounce,TweenData.Mode.Out)},
                                                                 { TweenType.NormalPopS, new TweenData(1.2f,0.2f,Ease.OutQuad,TweenData.Mode.In)},
                                                                 { TweenType.NormalPopM, new TweenData(1.35f,0.2f,Ease.OutQuad,TweenData.Mode.In)},
                                                                 { TweenType.NormalPopL, new TweenData(1.45f, 0.28f, Ease.OutQuad,TweenData.Mode.In)},
                                                                 { TweenType.NormalPopXs, new TweenData(1.06f, 0.3f, Ease.OutBack, TweenData.Mode.In)},

                                                                 { TweenType.QuickPopS, new TweenData(1.2f, 0.1f, Ease.OutExpo,TweenData.Mode.In)},
                                                                 { TweenType.QuickPopM, new TweenData(1.35f, 0.1f, Ease.OutExpo,TweenData.Mode.In)},
                                                                 { TweenType.QuickPopL, new TweenData(1.45f, 0.15f, Ease.OutExpo,TweenData.Mode.In)},

                                                                 { TweenType.NormalBackOut, new TweenData(1f, 0.22f, Ease.OutBack, TweenData.Mode.Out) },
                                                                 { TweenType.QuickPopOut, new TweenData(1f, 0.1f, Ease.OutExpo, TweenData.Mode.Out) },
                                                                 {TweenType.SlowBackOut, new TweenData(1f, 0.4f, Ease.OutBack, TweenData.Mode.Out) },
                                                                 {TweenType.SlowBounceOut, new TweenData(1f, 0.55f, Ease.OutBounce, TweenData.Mode.Out)},

                                                                 { TweenType.OffsetRight, new TweenData(1f,0.4f,Ease.OutExpo,TweenData.Mode.In, true, new Vector3(18,0,0))},
                                                                 { TweenType.OffsetUpSmall, new TweenData(1f,0.3f,Ease.OutExpo,TweenData.Mode.In, true, new Vector3(0,7,0))},
                                                                 { TweenType.OffsetUp, new TweenData(1f,0.4f,Ease.OutExpo,TweenData.Mode.In, true, new Vector3(0,14,0))},
                                                                 {TweenType.OffsetOut, new TweenData(1f, 0.4f, Ease.OutExpo, TweenData.Mode.Out, true) },
                                                                 {TweenType.PunchBack, new TweenData(-1f, 0.1f, Ease.OutBack, TweenData.Mode.Out) },

                                                                {TweenType.OffsetUpWorld, new TweenData(1f,0.38f,Ease.OutBack,TweenData.Mode.In, true, new Vector3(0,0.35f,0))},
                                                                {TweenType.OffsetOutBack, new TweenData(1f,0.38f,Ease.OutBack,TweenData.Mode.Out, true)},
                                                                {TweenType.QuickPopXs, new TweenData(1.065f,0.1f,Ease.OutExpo,TweenData.Mode.In)},
                                                                {TweenType.NormalPopOut, new TweenData(1f,0.25f,Ease.OutSine,TweenData.Mode.Out)},

                                                                { TweenType.None, null} };
        }
    }

    class FlashData
    {
        /// <summary>
        /// intensity is the _FlashAmount value set at the start, and duration is the time it takes
        /// to return to 0.
        /// </summary>
        public float intensity;
        public float duration;
        public Ease ease;

        public FlashData(float pIntensity, float pDuration, Ease pEase)
        {
            this.intensity = pIntensity;
            this.duration = pDuration;
            this.ease = pEase;
        }
    }

    class TweenData
    {
        public enum Mode { In, Out }

        public float scaleCoef;
        public float duration;
        public Ease ease;
        public Vector3 positionMod;
        public Mode mode;
        public bool doMove;

        public TweenData(float pScaleCoef, float pDuration, Ease pEase, Mode pMode, bool pDoMove = false, Vector3 pPositionMod = default(Vector3))
        {
            this.scaleCoef = pScaleCoef;
            this.duration = pDuration;
            this.ease = pEase;
            this.mode = pMode;
            this.doMove = pDoMove;
            // Left at Vector3.zero when no offset is passed, so those presets add no offset.
            if (pPositionMod != default(Vector3)) this.positionMod = pPositionMod;
        }
    }
}

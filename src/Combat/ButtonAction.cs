/*
 * Drives a skill button that is bound to one turn-based cooldown Counter. Set finds the child
 * widgets, sets the key label and subscribes to the counter. After that, Update mirrors the
 * counter every frame as a mask and a remaining count, and each Complete event after the first
 * restores the scale and plays a ready effect. Set must run before the first Update.
 */
using System;
using DG.Tweening;
using Hero;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;
using heroMenu;

namespace Combat
{
    public class ButtonAction : SGButton
    {
        [SerializeField]
        private Image frame;
        [SerializeField]
        private Image frameLocked;
        [SerializeField]
        private Sprite[] buttonSprites;
        [SerializeField]
        private Sprite[] buttonsSpriteLocked;

        private Text cdText, key;
        private Image cdMask;

        private bool firstOnComplete;

        public ActionId ActionId { get; private set; }

        public SkillId SkillId { get; private set; }

        public Counter Counter { get; private set; }

        public SkillDisplayer SkillDisplayer { get; private set; }

        public ParticleSystem Alert { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            firstOnComplete = true;
            // The object's name must end in a digit from 1 up to the length of the sprite arrays.
            // A name ending in 3 gives index 2 in both arrays.
            var i = int.Parse(name.GetLastChars(1)) - 1;
            frame.sprite = buttonSprites[i];
            frameLocked.sprite = buttonsSpriteLocked[i];
        }

        protected void onComplete()
        {
            // The first Complete event after Awake is skipped, so no scale tween or ready particle
            // plays for it.
            if (firstOnComplete)
            {
                firstOnComplete = false;
                return;
            }
            cdMask.enabled = false;
            transform.DOKill();
            transform.DOScale(Display.ScaleOrigin, 0.25f).SetEase(Ease.OutBack);
            Particles.Play(ParticleId.SkillReady, transform.position);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Counter is assigned only in Set, so a button destroyed before Set has no handler to
            // remove.
            if (Counter != null)
            {
                Counter.Complete -= onComplete;
            }
        }

        public void Set(SkillId id, Counter counter)
        {
            SkillId = id;
            ActionId = SkillId.Str().ToEnum<ActionId>();
            SkillDisplayer = GetComponent<SkillDisplayer>();
            // Widgets are found by child name, so the prefab needs children named CdMask, CdText,
            // Key and NeverUsed.
            cdMask = gameObject.GetComponentNamed<Image>("CdMask");
            cdText = gameObject.GetComponentNamed<Text>("CdText");
            key = gameObject.GetComponentNamed<Text>("Key");
            Alert = gameObject.GetComponentNamed<ParticleSystem>("NeverUsed");

            key.text = SGInput.GetInputName(name);

            SkillDisplayer.Set(SkillId);
            Counter = counter;
            Counter.Complete += onComplete;
        }

        public void Update()
        {
            cdMask.enabled = Counter.Active;
            // While the counter is active, this shows Interval minus Count. For example, Interval
            // 5 with Count 2 shows 3. An inactive counter shows an empty label.
            cdText.text = Counter.Active ? (Counter.Interval - Counter.Count).Str() : string.Empty;
        }
    }
}

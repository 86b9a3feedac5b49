using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Zenject;
using TorsaRen.UI;

namespace TorsaRen {
    /// <summary>
    /// Status icon showing a sprite plus either a fixed prefix or a counter's remaining loops. It
    /// pops in on Activate and hides itself when the counter completes or when Deactivate's shrink
    /// finishes.
    /// </summary>
    public class StatusIcon : SGUIElement {

        public class Factory : Factory<StatusIcon> { }

        public string Id { get; private set; }

        Counter counter;

        public void Activate(string id, Sprite sprite, Counter counter, string prefix = "") {

            Show();

            Id = id;
            Image.sprite = sprite;
            this.counter = counter;

            if (prefix == string.Empty) {

                Text.text = string.Empty;
                // Handlers are removed before being added, so reactivating the same icon never
                // leaves them subscribed twice.
                counter.Changed -= updateText;
                counter.Changed += updateText;
                updateText();

            } else Text.text = prefix;

            counter.Complete -= Disappear;
            counter.Complete += Disappear;
            // Killing running tweens cancels a pending Deactivate shrink, whose OnComplete would
            // otherwise hide the icon that was just reactivated.
            transform.DOKill();
            transform.localScale = Display.ScaleOrigin;
            transform.DOScale(0.01f, 0.35f).From().SetEase(Ease.OutBack);

        }

        public void Deactivate() {
            transform.DOScale(0.01f, 0.35f).SetEase(Ease.OutBack).OnComplete(Disappear);
        }

        void Disappear() {
            Hide();
            Id = string.Empty;
            Image.sprite = null;
            Text.text = string.Empty;
            counter.Changed -= updateText;
            counter.Complete -= Disappear;
        }

        /// <summary>
        /// Unhooks from the counter so its events no longer reach a destroyed icon.
        /// </summary>
        protected override void OnDestroy() {
            base.OnDestroy();
            if (counter != null) {
                counter.Changed -= updateText;
                counter.Complete -= Disappear;
            }
        }

        void updateText() {

            Text.text = string.Empty + counter.LoopLeft;

        }

    }

}

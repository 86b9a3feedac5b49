using System;
using Cinemachine;
using DG.Tweening;
using TorsaRen;
using TMPro;
using Training;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Zenject;

// ReSharper disable once CheckNamespace
namespace Hero
{
    /// <summary>
    /// Hero script for it's magic apparition in the Training
    ///</summary>
    public class HeroMagic : HeroTraining
    {
        #region Vars

        Vector3 thunderboltPos;

        /// <summary>The ball</summary>
        public SoulceryBall Ball { get; set; }

        /// <summary>Get the animation progress</summary>
        public float AnimProgress => hero.Anim.Progress;

        #endregion Vars

        #region Publics

        /// <summary>When the instance is loaded</summary>
        [Inject]
        void Init(SoulceryBall ball)
        {
            // Zenject injects this before Start, so Ball is already set when Start reparents it.
            Ball = ball;
        }

        protected override void Start()
        {
            base.Start();

            // Set ball parent
            Ball.transform.SetParent(transform.parent);

            // Start runs after Init, so Ball is not null when it is moved to the hero's parent
            // here.
            hero.Anim.SetFromResources(gameObject.name, "fighters",
                "Animation/Character/Soul/Soul_SkeletonData", transform);
        }

        /// <summary>
        /// On tap screen
        /// </summary>
        public void TryCast()
        {
            // Already have a ball
            if (Ball.Alive)
            {
                // Only one ball is alive at a time; taps while it lives are ignored.
                return;
            }

            // Play idle
            idle();

            // Determin the position
            var pos = SGExtCameraOrtho.MousePos2D(Camera.main);

            // Put it
            Ball.transform.position = pos;

            // Fire the ball
            Ball.Fire();
        }

        #endregion Publics

        #region Privates

        protected override void idle()
        {
            hero.Anim.Play("trainCastIdle", true);
        }

        protected override void setSkin()
        {
            hero.Skin.SetAttachment("Weapon", hero.EquipState.GetBest("Staff").Attachment);
            hero.Skin.Apply(hero.Anim);
        }

        protected override void setSkinBackToNormal()
        {
            hero.Skin.RevertAttachment("Weapon");
            hero.Skin.Apply(hero.Anim);
        }

        void Update()
        {
            // Mouse input changes the pose only while the current animation can be cut.
            if (hero.Anim.CanBeCut)
            {
                // Sample mouse speed
                var vel = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));

                // Compute require
                if (Mathf.Abs(vel.y) >= 0.5f)
                {
                    // A vertical mouse speed of at least 0.5 picks the up or down cast by its
                    // sign, then returns to idle.
                    hero.Anim.Play(vel.y > 0
                        ? "trainCastUp"
                        : "trainCastDown", onEnd: idle);
                }
            }
        }

        #endregion Privates
    }
}

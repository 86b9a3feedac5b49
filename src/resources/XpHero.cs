using System;
using Hero;
using TorsaRen;
using UnityEngine;

namespace resources {
    /// <summary>
    /// The hero's experience: Value is the total xp, Level and Needed follow the XPSettings
    /// curve. Gains are raised by XpCoef and raise LevelUp once per level crossed. Training xp
    /// waits in XpTemp until the result screen counts it in between StartCount and StopCount.
    /// </summary>
    public class XpHero : Resource {
        private readonly XpSystem xpSystem = new XpSystem();
        private readonly XpCoef xpCoef;
        private bool counting;
        private float xpTemp;

        public event Action LevelUp;

        /// <summary>
        /// Training xp not yet added to Value.
        /// </summary>
        public int XpTemp { get { return Mathf.RoundToInt(xpTemp); } }

        public int Level {
            get {
                xpSystem.Value = Value;
                return xpSystem.Level;
            }
        }

        /// <summary>
        /// Xp from the current level to the next.
        /// </summary>
        public float Needed { get { return xpSystem.GetNeededForLevel(Level); } }

        public XpHero(XPSettings settings, XpCoef xpCoef) {
            this.xpCoef = xpCoef;
            xpSystem.SetEvolution(HeroSettings.LevelMax, HeroSettings.XpNeededBase, HeroSettings.XpNeededMax, settings.XpNeededCurve);
        }

        public float GetNeededForLevel() {
            return Needed;
        }

        /// <summary>
        /// While counting, the amount is also taken from XpTemp.
        /// </summary>
        public override void Increase(float value) {
            if (counting) xpTemp -= value;
            int level = Level;
            base.Increase(value * (1f + xpCoef.GlobalCoef));
            for (int i = Level; i > level; i--) LevelUp?.Invoke();
        }

        public void IncreaseTemp(float value) {
            xpTemp += value;
        }

        public void StartCount() {
            counting = true;
        }

        /// <summary>
        /// Adds whatever the count left over, so no training xp is lost.
        /// </summary>
        public void StopCount() {
            counting = false;
            if (xpTemp > 0) Increase(xpTemp);
            xpTemp = 0;
        }

        public override string ToString() {
            return "Value " + Value + ", Level " + Level + ", Needed " + Needed + ", XpTemp " + XpTemp;
        }
    }
}

/*
 * Per-status data for StatusManager: the counter, optional apply and complete callbacks, and the
 * main and start particle systems.
 */
using System;
using UnityEngine;

namespace TorsaRen {


    public class StatusState {

        public Counter Counter { get; set; }

        public Action OnApply { get; set; }

        public Action OnComplete { get; set; }

        public ParticleSystem ParticleMain { get; set; }

        public ParticleSystem ParticleStart { get; set; }

        public override string ToString() {

            return "(" + ParticleMain.name + ", " + ParticleStart.name + ")";

        }

    }

}

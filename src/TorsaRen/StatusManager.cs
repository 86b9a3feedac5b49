/*
 * Tracks turn-based statuses keyed by the values of an enum T. Each status has a counter, optional
 * apply and complete callbacks, two particle systems and an optional icon. Set must run first,
 * since it creates an entry for every enum value; SetEvents then attaches callbacks, which Add
 * hooks onto the counter. CountTurn advances active counters. When a counter completes or Remove
 * runs, the particles of inactive statuses are stopped and OnChange fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorsaRen {


    public class StatusManager<T> {

        Dictionary<T, StatusState> status;

        GameObject container;

        public event Action OnChange;

        public StatusIconManager StatusIconsManager { get; set; }


        #region Executed

        public void Add(T id, int duration, string prefix) {

            Counter c = status[id].Counter;
            // A status that is already running keeps its current counter when the new duration is
            // shorter than what is left. With 3 loops left, Add with 2 is ignored, while Add with
            // 5 restarts it at 5.
            if (Has(id) && duration < c.LoopLeft) return;

            c.Set(1, duration);
            c.Start();
            // This handler is removed before it is added, like the ones below.
            c.Complete -= onComplete;
            c.Complete += onComplete;
            // OnApply follows the counter's Increased event, which CountTurn drives with one
            // Increase per call.
            if (status[id].OnApply != null) {
                c.Increased -= status[id].OnApply;
                c.Increased += status[id].OnApply;
            }

            if (status[id].OnComplete != null) {
                c.Complete -= status[id].OnComplete;
                c.Complete += status[id].OnComplete;
            }

            status[id].ParticleMain.gameObject.SetActive(true);
            status[id].ParticleStart.gameObject.SetActive(true);
            status[id].ParticleMain.Play();
            status[id].ParticleStart.Play();

            if (StatusIconsManager != null)
                StatusIconsManager.Add(id.Str(), c, prefix);

            if (OnChange != null) OnChange();

        }

        public void CountTurn() {

            foreach (StatusState curr in status.Values) {

                Counter c = curr.Counter;
                // Only active counters advance; inactive ones stay as they are.
                if (c.Active) c.Increase(1);

            }

        }

        public bool Has(T id) {

            return status[id].Counter.Active;

        }

        /// <summary>
        /// Returns true as soon as any of the given statuses is active, and false for an empty
        /// list.
        /// </summary>
        public bool Has(params T[] ids) {

            foreach (T s in ids)
                if (status[s].Counter.Active) return true;

            return false;

        }

        public bool IsLastLoop(T id) {

            return status[id].Counter.IsLastIncrease;

        }

        void onComplete() {

            updateGFXs();
            if (OnChange != null) OnChange();

        }

        public void PlayParticle(T id) {

            status[id].ParticleMain.Play();

        }

        public void PlayInitGfx(T id) {

            status[id].ParticleStart.gameObject.SetActive(true);
            status[id].ParticleStart.Play();

        }

        public void Remove(T id) {

            // Only an active status is unhooked. Its icon gets a shrink-out, its counter is
            // stopped and its particles are halted.
            if (Has(id)) {

                if (StatusIconsManager != null) {
                    StatusIconsManager.Remove(id.Str());
                }

                status[id].Counter.Complete -= onComplete;
                if (status[id].OnApply != null)
                    status[id].Counter.Increased -= status[id].OnApply;

                if (status[id].OnComplete != null)
                    status[id].Counter.Complete -= status[id].OnComplete;

                status[id].Counter.Stop();
                updateGFXs();

                if (OnChange != null) OnChange();

            }

        }

        public void RemoveMany(params T[] ids) {

            foreach (T p in ids) Remove(p);

        }

        #endregion



        public StatusManager<T> Set(GameObject parent, GameObject statusGfx) {

            // Every status shares this container, which is placed under parent, and statusGfx is
            // moved into it.
            container = new GameObject { name = "Status" };
            container.transform.SetParent(parent.transform);
            statusGfx.transform.SetParent(container.transform);

            status = new Dictionary<T, StatusState>();
            foreach (T a in Enum.GetValues(typeof(T))) {
                status[a] = new StatusState();
                status[a].Counter = new Counter();
                status[a].Counter.Set(0, -1);
                // Looks up particle systems in statusGfx by the value's Str() and by that string
                // plus Start.
                status[a].ParticleMain = statusGfx.GetComponentNamed<ParticleSystem>(a.Str());
                status[a].ParticleStart = statusGfx.GetComponentNamed<ParticleSystem>(a.Str() + "Start");
                status[a].ParticleMain.Stop();
                status[a].ParticleStart.Stop();
            }

            return this;

        }

        public StatusManager<T> SetEvents(T id, Action apply = null, Action complete = null) {

            status[id].OnApply = apply;
            status[id].OnComplete = complete;

            return this;

        }

        /// <summary>
        /// Uses one position for both systems.
        /// </summary>
        public void SetParticlePos(T id, Vector3 pos) { SetParticlePos(id, pos, pos); }
        public void SetParticlePos(T id, Vector3 particleMain, Vector3 particleStart) {

            status[id].ParticleMain.transform.position = particleMain;
            status[id].ParticleStart.transform.position = particleStart;

        }

        public void Stop() {

            if (status != null)
                foreach (var st in status) Remove(st.Key);

            // After every active status is removed, main particles are also deactivated; start
            // particles are only stopped, by updateGFXs.
            foreach (T a in Enum.GetValues(typeof(T))) {
                status[a].ParticleMain.Stop();
                status[a].ParticleMain.gameObject.SetActive(false);
            }

            updateGFXs();

        }

        void updateGFXs() {

            // Stops both particle systems of each inactive status and leaves active ones
            // untouched.
            foreach (T a in Enum.GetValues(typeof(T))) {

                if (!Has(a)) {
                    status[a].ParticleMain.Stop();
                    status[a].ParticleStart.Stop();
                }

            }

        }

    }

}

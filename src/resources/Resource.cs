using System;
using TorsaRen;

namespace resources {
    /// <summary>
    /// An amount the player owns (money, experience). Every change of Value raises Changed;
    /// TryUse spends only what Value covers and raises Denied otherwise.
    /// </summary>
    public class Resource : IResource {
        private float value;

        public event Action Changed;
        public event Action Denied;

        /// <summary>
        /// Value of a new game, used when a save has none.
        /// </summary>
        public float DefaultValue { get { return 0f; } }

        public float Value {
            get { return value; }
            set {
                this.value = value;
                Changed?.Invoke();
            }
        }

        public virtual void Increase(float value) {
            Value += value;
        }

        public void Decrease(float value) {
            Value -= value;
        }

        public bool TryUse(float value) {
            if (Value < value) {
                Denied?.Invoke();
                return false;
            }
            Decrease(value);
            return true;
        }
    }
}

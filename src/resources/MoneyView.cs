using TorsaRen.UI;
using Zenject;

namespace resources {
    /// <summary>
    /// The player's money on screen, one instance for the whole game; its MoneyBox follows every
    /// change of Money.
    /// </summary>
    public class MoneyView : SGUIElement {
        public static MoneyView Instance { get; private set; }

        private Money money;
        private MoneyBox moneyBox;

        [Inject]
        private void Init(Money money, MoneyBox moneyBox) {
            this.money = money;
            this.moneyBox = moneyBox;
            moneyBox.Display.Set(transform);
            money.Changed += updateView;
        }

        protected override void Awake() {
            base.Awake();
            Instance = this;
        }

        protected override void Start() {
            base.Start();
            updateView();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            if (money != null) money.Changed -= updateView;
        }

        private void updateView() {
            moneyBox.SetValue(money.Value);
        }
    }
}

/*
 * Drives an item button whose object name gives both its ItemId and its ActionId. The button is
 * visible only while the injected ItemState reports at least one of that item. It re-checks this
 * on every Changed event and once in Start. Its queued mask shows whenever its Clickable check
 * fails.
 */
using Hero;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine.UI;
using Zenject;

namespace Combat
{
    public class ButtonItem : SGButton
    {
        public ActionId ActionId { get; private set; }

        public ItemView ItemView { get; private set; }

        private Text key;
        private Image queuedMask;

        private ItemState itemState;

        [Inject]
        private void Init(ItemState itemState)
        {
            this.itemState = itemState;
        }

        protected override void Awake()
        {
            base.Awake();

            ItemView = gameObject.GetComponent<ItemView>();

            queuedMask = gameObject.GetComponentNamed<Image>("QueuedMask");
            key = gameObject.GetComponentNamed<Text>("Key");

            key.text = SGInput.GetInputName(name);
            // The object name must parse as a member of both ItemId and ActionId.
            ItemView.Id = name.ToEnum<ItemId>();
            ActionId = name.ToEnum<ActionId>();
            // itemState must already be injected at this point, because the subscription uses it.
            itemState.Changed += updateView;
        }

        protected override void Start()
        {
            base.Start();
            updateView();
        }

        protected override void OnDestroy()
        {
            itemState.Changed -= updateView;
        }

        private void updateView()
        {
            var amount = itemState.Get(ItemView.Id);
            // An item count of zero or less deactivates the whole button.
            gameObject.SetActive(amount > 0);
        }

        private void Update()
        {
            queuedMask.enabled = !Clickable();
        }
    }
}

/*
 * Displays one save slot's summary and lets the player delete it. Awake hooks up the delete button
 * and starts the slot in its empty state. SetInfo fills in the name, level, time played and the
 * animation with its skin, and ClearInfo restores the empty look. Deleting goes through the
 * injected confirmation popup, which receives deleteSlot as its callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace TorsaRen
{
    public class SaveSlot : ButtonNavigate
    {

        [SerializeField]
        private int slotIndex;
        [SerializeField]
        private Text heroName;
        [SerializeField]
        private Text heroLevel;
        [SerializeField]
        private Text timePlayed;
        [SerializeField]
        private SGAnimation anim;
        [SerializeField]
        private UI.SGButton btnDelete;
        [SerializeField]
        private GameObject empty;
        [SerializeField]
        private GameObject content;

        private PopupConfirmation popupConfirmation;

        public int SlotIndex
        {
            get { return slotIndex; }
        }

        /// <summary>
        /// Zenject calls this to supply the popup that onClickDelete needs, so it must have run
        /// before the delete button is clicked.
        /// </summary>
        [Zenject.Inject]
        private void Init(PopupConfirmation popupConfirmation)
        {
            this.popupConfirmation = popupConfirmation;
        }

        protected override void Awake()
        {
            base.Awake();

            this.btnDelete.Clicked += onClickDelete;

            this.ClearInfo();
        }

        public void ClearInfo()
        {
            this.content.SetActive(false);
            this.empty.SetActive(true);
            this.anim.gameObject.SetActive(false);
            this.heroName.text = Loc.Get("Common/Empty");
            this.heroLevel.text = string.Empty;
            this.timePlayed.text = "---";
            // The delete button is disabled here and enabled in SetInfo, so its state follows
            // whether the slot shows data.
            this.btnDelete.Disable();
        }

        private void deleteSlot()
        {
            // Clears the stored slot first, then resets the display so it matches the now-empty
            // slot.
            SaveSystem.CleanSlot(this.slotIndex);
            this.ClearInfo();
        }

        private void onClickDelete(UI.SGButton b)
        {
            // The slot is not erased on the click itself; deleteSlot is only handed to Pop.
            popupConfirmation.Pop(PopupConfirmation.Type.DeleteSave, this.deleteSlot);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the handler added in Awake so the button stops holding a reference to this
            // destroyed slot.
            this.btnDelete.Clicked -= onClickDelete;
        }

        public void SetInfo(string name, int level, string time, AnimationSpine.SoulSkin skin)
        {
            this.btnDelete.Enable();
            this.content.SetActive(true);
            this.empty.SetActive(false);
            this.anim.SetFromComponent();
            this.anim.gameObject.SetActive(true);
            this.heroName.text = name;
            this.heroLevel.text = level.Str();
            this.timePlayed.text = time;
            skin.Apply(this.anim);
        }
    }
}

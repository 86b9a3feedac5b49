/*
 * A button for one equipment piece. It shows the piece's icon, a second icon for pieces that come
 * in pairs, a level and a new-item alert. Set places the icons using EquipmentIconData offsets and
 * rotations. UpdateState shows or hides parts from the piece's state, and SetSelection swaps the
 * background. Instances come from the nested Zenject factory.
 */
using UnityEngine;
using UnityEngine.UI;
using TorsaRen.UI;
using TorsaRen;
using Hero;

namespace heroMenu
{
    public class ButtonEquipment : SGButton
    {
        [SerializeField]
        private Image icon = null, iconBis = null, bg = null, bgSelected = null, frameSelected = null,
            levelFrame = null;
        [SerializeField]
        private Text levelText = null;
        [SerializeField]
        private ParticleSystem alert = null;

        public EquipmentIds Id
        {
            get;
            private set;
        }

        protected override void Awake()
        {
            base.Awake();
            // The second icon stays hidden until Set finds a paired piece.
            iconBis.enabled = false;
            SetSelection(false);
        }

        public void Set(EquipmentIds id)
        {
            Id = id;
            // The GameObject is named after the part followed by the set.
            name = id.Part + id.Set;
            if (icon == null)
            {
                Awake();
            }
            // Looked up by the full id. An id missing from EquipmentIconData throws.
            var data = EquipmentIconData.Get(Id.Full);
            icon.sprite = EquipmentHelper.GetSprite(Id.Part, Id.Set);
            // Native size is applied before the stored rotation and offset are set.
            icon.SetNativeSize();
            icon.transform.localRotation = Maths.Angle2D(data.Rotation);
            icon.transform.localPosition = data.Offset;

            bool comesInPair = EquipmentHelper.ComesInPair(id);
            if (comesInPair)
            {
                // The second icon's placement comes from the key that Attachment1To2 returns, and
                // its sprite comes from the matching second part.
                var data2 = EquipmentIconData.Get(EquipmentHelper.Attachment1To2(Id.Part, Id.Set));
                iconBis.gameObject.SetActive(true);
                iconBis.enabled = true;
                iconBis.sprite = EquipmentHelper.GetSprite(EquipmentHelper.Part1To2(Id.Part), Id.Set);
                iconBis.SetNativeSize();
                iconBis.transform.localRotation = Maths.Angle2D(data2.Rotation);
                iconBis.transform.localPosition = data2.Offset;
            }
            // Rings have no level display.
            if (id.IsRing)
            {
                levelFrame.gameObject.SetActive(false);
                levelText.gameObject.SetActive(false);
            }
        }

        public void SetAvailableView(bool available)
        {
            // Unavailable pieces dim both icons to SGColors.Alpha10.
            icon.color = available ? Color.white : SGColors.Alpha10;
            iconBis.color = available ? Color.white : SGColors.Alpha10;
        }

        public void SetSelection(bool selected)
        {
            bg.enabled = !selected;
            bgSelected.enabled = selected;
            frameSelected.enabled = selected;
        }

        public void UpdateState(EquipmentPieceState state)
        {
            // A null state leaves the button as it is.
            if(state != null)
            {
                bool owned = state.Owned;
                iconBis.enabled = owned;
                icon.enabled = owned;
                levelFrame.enabled = owned;
                levelText.enabled = owned;
                // Disables this button component for pieces that are not owned.
                enabled = owned;
                // The alert shows only for pieces that are both owned and new.
                alert.gameObject.SetActive(state.Owned && state.IsNew);
                levelText.text = state.Level.Str();
            }
        }

        public class Factory : Zenject.Factory<ButtonEquipment> { }
    }
}

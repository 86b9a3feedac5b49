/*
 * Shows one equipment piece's icon. For daggers, a second, mirrored icon is shown too. The view
 * can hide itself when the piece is not owned. Set reparents and scales the view, assigns the
 * sprite, applies the owned state, and then places the second icon. Each sprite update enables the
 * component, so LateUpdate runs once to apply native size when asked and then disables it.
 */
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;

namespace heroMenu
{
    public class EquipmentDisplay : SGUIElement
    {
        private Material material;

        public SetId setId { get; private set; }
        public string Part { get; private set; }
        public string File { get; private set; }
        public Hero.EquipmentPieceState State { get; set; }

        public Image Icon { get; private set; }
        public Image IconBis { get; private set; }

        public bool UseNativeSize { get; set; }

        public float DaggerOffset { get; set; }

        protected override void Awake()
        {
            base.Awake();

            Icon = gameObject.GetComponentNamed<Image>("Icon", true);
            IconBis = gameObject.GetComponentNamed<Image>("IconBis", true);

            // Each instance gets its own copy of the material, so changes to it do not reach other
            // icons that share the original.
            material = new Material(Icon.material);
            Icon.material = material;

        }
        public void Set(Transform parent, SetId setId, string part, string iconFile, float scale, Hero.EquipmentPieceState state = null)
        {
            State = state;
            this.setId = setId;
            Part = part;
            File = iconFile;

            if (parent != null)
            {
                transform.SetParent(parent);
                transform.localPosition = Vector3.zero;
                transform.localScale = scale * Vector3.one;
            }
            updateSprite();
            UpdateState(true);
            // The second icon is rotated 170 and placed at -DaggerOffset, mirroring the first icon
            // at +DaggerOffset. DaggerOffset is 0 unless it is assigned before Set.
            IconBis.transform.localRotation = Maths.Angle2D(170f); 
            IconBis.transform.localPosition = new Vector3 ( -DaggerOffset, 0.0f);

        }

        private void updateSprite()
        {
            if (Icon == null) // awake may not have been called
            {
                Awake();
            }
            // Any part whose name starts with "Daggers" shows both icons with the same sprite.
            bool part1of2 = Part.StartsWith("Daggers");
            Icon.sprite = Hero.EquipmentHelper.GetSprite(Part, setId);
            Icon.transform.localRotation = Maths.Angle2D(-10f);
            Icon.transform.localPosition = new Vector3(part1of2? DaggerOffset : 0, 0.0f);
            
            IconBis.sprite = Icon.sprite;
            IconBis.gameObject.SetActive(part1of2);
            // Re-enables the component so the next LateUpdate applies native size.
            enabled = true;
        }

        public void UpdateState(bool updateOwned = true)
        {
            // Does nothing when updateOwned is false or no state is attached. Otherwise, unowned
            // pieces are hidden.
            if (updateOwned && State != null)
            {
                gameObject.SetActive(State.Owned);
            }
        }

        private void LateUpdate()
        {
            if (UseNativeSize)
            {
                Icon.SetNativeSize();
                IconBis.SetNativeSize();
            }
            // Disabling here makes this run once per sprite update instead of every frame.
            enabled = false;
        }
    }
}

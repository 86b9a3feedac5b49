/*
 * Builds the armory room, with a weapon view and an armor view for every SetId laid out in two
 * rows. Each EquipmentSetView shows only the parts the hero owns. A set with any owned part gets
 * hover handlers: on enter they show the set's info and lift the parts one after another, and on
 * exit they drop them back to their recorded positions.
 */
using TorsaRen;
using TorsaRen.Animation;
using TorsaRen.UI;
using UnityEngine;
using System;
using DG.Tweening;

namespace Museum
{
    /// <summary>
    /// Set has to run after the view is positioned, because it records the parts' world positions
    /// as the rest positions for the hover tweens.
    /// </summary>
    public class EquipmentSetView : SGBehaviour
    {
        [SerializeField]
        private SpriteRenderer[] parts;
        [SerializeField]
        private SpriteRenderer[] shadows;
        private Vector2[] origin;
        [SerializeField]
        private bool isArmorSet;

        private SetId setId;
        private SGButtonLite button;

        public void Set(SetId setId, Hero.EquipmentState state)
        {
            this.setId = setId;
            bool owned = false;

            foreach (SpriteRenderer renderer in parts)
            {
                // Armor parts map their renderer name through Part2To1 before the set id is added,
                // to form the ownership key. Weapon parts use the renderer name directly. The
                // sprite itself always comes from the renderer name.
                string name = isArmorSet ? Hero.EquipmentHelper.Part2To1(renderer.name) + setId : renderer.name + setId;
                renderer.sprite = Hero.EquipmentHelper.GetSprite(renderer.name, setId);
                bool own = state.Get(name).Owned;
                renderer.gameObject.SetActive(own);
                if (own)
                {
                    owned = true;
                }
            }

            // Shadows are matched to parts by index, so shadows needs no more entries than parts.
            // Weapon shadows copy the part sprite, while armor shadows keep their own sprite.
            // Every shadow is shown only if its part is.
            for(int i = 0; i < shadows.Length; i ++)
            {
                if (!isArmorSet)
                {
                    shadows[i].sprite = parts[i].sprite;
                }
                shadows[i].gameObject.SetActive(parts[i].gameObject.activeSelf);
            }

            origin = new Vector2[parts.Length];

            for (int i = 0; i < parts.Length; i++)
            {
                origin[i] = parts[i].transform.position;
            }

            button = GetComponent<SGButtonLite>();
            // Only sets with at least one owned part play sounds and subscribe to hover. The
            // button is named after the set id, and that name is passed to ShowInfo on hover.
            button.ActiveSfx = owned;
            if (owned)
            {
                button.ActiveSfxClick = false;
                button.Enter += onEnter;
                button.Exit += onExit;
                button.name = SGExtObject.Str(setId);

                button.Interactable= UISettings.UIClearAndUnpaused;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The button is null if Set never ran, so in that case there are no handlers to
            // remove.
            if (button)
            {
                button.Enter -= onEnter;
                button.Exit -= onExit;
            }
        }

        private static MouseListener.CanInteractHandler fc;

        private void onEnter(GameObject go)
        {
            MuseumInfo.Instance.ShowInfo(setId, button.name);

            float t = 0;

            // Each part snaps back to its origin, then rises 0.1 units over 0.4 s. Start delays
            // grow by 0.02 s per part, so the third part starts after 0.04 s.
            for (int i = 0; i < parts.Length; i++)
            {
                // Killing first stops any exit tween still running before the position is reset.
                DOTween.Kill(parts[i].transform);
                parts[i].transform.position = origin[i];
                parts[i].transform.DOMoveY(
                    origin[i].y + 0.1f, 0.4f
                ).SetDelay(t).SetEase(UIAnimation.EaseDiscreet);

                t += 0.02f;
            }
        }

        private void onExit(GameObject go)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                DOTween.Kill(parts[i].transform);
                // Returns each part to the position recorded in Set, using a shorter tween with
                // overshoot.
                parts[i].transform.DOMoveY(
                    origin[i].y, 0.2f
                ).SetEase(Ease.OutBack);
            }
        }
    }

    public class MainArmory : MainBase
    {
        [SerializeField]
        private EquipmentSetView armorSetView;
        [SerializeField]
        private EquipmentSetView weaponSetView;
        [SerializeField]
        private Transform armorContainer;
        [SerializeField]
        private Transform weaponsContainer;

        private Hero.EquipmentState equipmentState;

        [Zenject.InjectAttribute]
        private void Init(Hero.EquipmentState equipmentState)
        {
            this.equipmentState = equipmentState;
        }


        protected override void Start()
        {
            base.Start();

            int i = 0;
            // Weapon and armor views for the same set share the index i, so they line up in their
            // containers. They are spaced 6.94 units apart, so the third set (i = 2) sits at x =
            // 13.88.
            foreach (SetId id in Enum.GetValues(typeof(SetId)))
            {
                EquipmentSetView view = Instantiate(weaponSetView);
                view.transform.SetParent(weaponsContainer.transform);
                view.transform.localPosition = new Vector2(6.94f * i, 0);
                view.Set(id, equipmentState);

                EquipmentSetView view2 = Instantiate(armorSetView);
                view2.transform.SetParent(armorContainer.transform);
                view2.transform.localPosition = new Vector2(6.94f * i, 0);
                view2.Set(id, equipmentState);

                i++;
            }
        }
    }
}

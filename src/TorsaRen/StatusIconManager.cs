using UnityEngine;
using System;
using System.Collections.Generic;
using Zenject;

namespace TorsaRen {

    /// <summary>
    /// Keeps a row of pooled StatusIcons, one per value of an enum, and shows, refreshes or removes
    /// them by string id. Set must run before Add or Remove, because it builds the icon list.
    /// </summary>
    public class StatusIconManager : SGBehaviour {

        /// <summary>
        /// This field is static, so every manager shares it; it is filled once, from the first Set
        /// call's path and enum.
        /// </summary>
        static SpritePool iconSprites;

        List<StatusIcon> icons;

        StatusIcon.Factory iconFactory;



        #region Init

        [Inject]
        void Init(StatusIcon.Factory pIconFactory) {

            iconFactory = pIconFactory;

        }

        #endregion



        public void Add(string id, Counter counter, string prefix) {

            // An icon already holding this id is refreshed in place. That includes an icon still
            // shrinking after Remove, because it keeps its id until the shrink ends.
            StatusIcon icon = getIcon(id);
            if (icon == null) icon = getFreeIcon();

            icon.Activate(id, iconSprites.Get(id), counter, prefix);

        }

        StatusIcon getFreeIcon() {

            foreach (var i in icons)
                if (!i.Visible)
                    return i;

            return null;

        }

        StatusIcon getIcon(string pID) {

            foreach (var i in icons)
                if (i.Id == pID)
                    return i;

            return null;

        }

        public void Remove(string pID) {

            StatusIcon icon = getIcon(pID);

            if (icon != null) icon.Deactivate();

        }

        public void Set<T>(string iconsFilePath, float iconIntervalX) {

            icons = new List<StatusIcon>();

            if (iconSprites == null) {

                iconSprites = new SpritePool(iconsFilePath);
                foreach (T target in Enum.GetValues(typeof(T))) {
                    string statusType = target.Str();
                    iconSprites.Add(statusType);
                }
            }

            float posX = 0f;

            foreach (T target in Enum.GetValues(typeof(T))) {

                StatusIcon statusIcon = iconFactory.Create();
                icons.Add(statusIcon);
                statusIcon.transform.SetParent(transform);
                statusIcon.Hide();

                statusIcon.transform.localScale = Vector3.one;
                // Icons are laid out left to right starting at x = -1; with an interval of 0.5
                // they sit at -1, -0.5, 0 and so on.
                statusIcon.transform.localPosition = new Vector3(-1f + posX, 0.1f);
                posX += iconIntervalX;
            }

        }

    }

}

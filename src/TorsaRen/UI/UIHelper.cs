/*
 * Static layout helpers that place IDisplay elements in a row, a column or an arc around a center,
 * in the order the collection enumerates them. By default, elements that are not active in the
 * hierarchy are filtered out first, so hidden items leave no gaps. Without tweening, positions are
 * set through each element's Display. With tweening, DOTween moves a single axis: x for rows and
 * arcs, y for columns. The arc also tweens rotation.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace TorsaRen.UI
{
    public class UIHelper
    {
        #region DISTRIBUTIONS

        /// <summary>
        /// Returns a new list, so the caller's collection is never modified.
        /// </summary>
        static List<IDisplay> getOnlyActive(ICollection<IDisplay> elements)
        {
            List<IDisplay> active = new List<IDisplay>();
            foreach (IDisplay element in elements)
            {
                if (element.gameObject.activeInHierarchy)
                    active.Add(element);
            }

            return active;
        }


        public static void DistributeInArc(
            ICollection<IDisplay> elements,
            Vector2 interval,
            AnimationCurve yLayout,
            float rotationLeft,
            float duration = .7f,
            bool tween = false,
            Vector2 center = default(Vector2),
            bool includeInactive = false
            )
        {
            if (!includeInactive)
                elements = getOnlyActive(elements);

            // nbElements is the number of gaps between elements, one less than the count.
            int nbElements = elements.Count - 1;
            // For example, with rotationLeft 10 and five elements, the gap count is 4 and the step
            // is 5, giving rotations 10, 5, 0, -5 and -10 from left to right.
            float rotationDiff = (nbElements == 0 ? 0 : rotationLeft * 2 / (nbElements));
            // With interval (100, 20), five elements and a zero center, x runs -200, -100, 0, 100,
            // 200. Every element starts from a base y of -20 before the curve's offset is added.
            Vector2 firstPos = center + new Vector2(-((nbElements) * interval.x) / 2f, -interval.y);


            int i = 0;
            foreach (IDisplay element in elements)
            {
                // The curve is sampled at t = i / nbElements, from 0 for the first element to 1
                // for the last. A single element skips the curve entirely.
                float yCurve = nbElements == 0 ? 0f : yLayout.Get(((float)i / (float)nbElements), 1, interval.y, 0, string.Empty, 0);
                Vector2 pos = firstPos + new Vector2(i * interval.x, yCurve);
                float rot = (nbElements == 0 ? 0 : rotationLeft - rotationDiff * i);


                if (!tween)
                {
                    element.Display.SetPos(pos, true);
                    element.Display.SetRotation(rot, true);
                }
                else
                {
                    // The tweened path animates only x and rotation, so the curve's y offset is
                    // not applied when tween is true.
                    element.Display.Transform.DOLocalMoveX(pos.x, duration).SetEase(UIAnimation.EaseInDiscreet);
                    element.Display.Transform.DORotate(new Vector3(0, 0, rot), duration).SetEase(UIAnimation.EaseInDiscreet);
                }
                i++;
            }
        }


        public static void DistributeX(
            ICollection<IDisplay> elements,
            float interval,
            Vector2 center = default(Vector2),
            bool tween = false,
            bool includeInactive = false
            )
        {
            if (!includeInactive)
                elements = getOnlyActive(elements);

            // For example, three elements with interval 50 land at x = -50, 0 and 50 around the
            // center.
            Vector2 firstPos = center + new Vector2(-((elements.Count - 1) * interval) / 2, 0);

            int i = 0;
            foreach (IDisplay element in elements)
            {
                Vector2 pos = firstPos + new Vector2(i * interval, 0);

                if (!tween)
                {
                    element.Display.SetPos(pos, true);
                }
                else
                {
                    // The tween duration here is fixed at 0.7 seconds and cannot be set by the
                    // caller.
                    element.Display.Transform.DOLocalMoveX(pos.x, 0.7f).SetEase(UIAnimation.EaseInDiscreet);
                }
                i++;
            }
        }

        public static void DistributeY(
            ICollection<IDisplay> elements,
            float interval,
            Vector2 center = default(Vector2),
            bool tween = false,
            bool includeInactive = false
            )
        {
            if (!includeInactive)
                elements = getOnlyActive(elements);

            // The column starts at the top. Three elements with interval 50 go to y = 50, 0 and
            // -50 around the center.
            Vector2 firstPos = center + new Vector2(0, (elements.Count - 1) * interval / 2);

            int i = 0;
            foreach (IDisplay element in elements)
            {
                Vector2 pos = firstPos - new Vector2(0, i * interval);

                if (!tween)
                {
                    element.Display.SetPos(pos, true);
                }
                else
                {
                    element.Display.Transform.DOLocalMoveY(pos.y, 0.7f).SetEase(UIAnimation.EaseInDiscreet);
                }
                i++;
            }
        }

        #endregion
    }
}

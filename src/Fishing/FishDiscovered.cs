/*
 * Shows the catches available at a fishing spot in a row of views and resizes the frame around
 * them.
 */
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Fishing
{
    #region FishDiscovered

    public class FishDiscovered : SGUIElement
    {
        [SerializeField]
        private FishCollectionDisplayer[] fishView;

        [SerializeField]
        private Image frame;

        public void Setup (CatchId[] availableCatch) {
            for (var i = 0; i < fishView.Length; i++) {
                // Views beyond the number of catches are hidden.
                fishView[i].gameObject.SetActive(i < availableCatch.Length);
                if (i < availableCatch.Length)
                    fishView[i].Set(availableCatch[i]);
            }


            var modelWidth = 85;
            // Frame width is 50 plus 85 per catch, so three catches give 305.
            frame.rectTransform.sizeDelta = new Vector2(50 + availableCatch.Length*modelWidth,
                                                        frame.rectTransform.sizeDelta.y);

            UIHelper.DistributeX(fishView, modelWidth, new Vector2(0, -75));
        }
    }

    #endregion FishDiscovered
}

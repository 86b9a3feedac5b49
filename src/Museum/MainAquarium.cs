/*
 * Fills the aquarium scene with swimming fish, one FishDisplayer per caught fish of each species,
 * up to the aquarium slots for that species. Zenject injects fishAIData before Start, and each
 * displayer gets its fish's AI data from it.
 */
using TorsaRen;
using TorsaRen.Animation;
using TorsaRen.UI;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Museum
{
    public class MainAquarium : MainBase
    {
        [SerializeField]
        private FishDisplayer fishDisplayer;
        private FishAIData fishAIData;

        [Zenject.Inject]
        private void Init(FishAIData fishAIData)
        {
            this.fishAIData = fishAIData;
        }

        protected override void Start()
        {
            base.Start();

            foreach (Fishing.CatchId fish in SGUtils.EnumToArray<Fishing.CatchId>())
            {
                // Catch ids that aren't fish are skipped.
                if (Fishing.FishingHelper.IsFish(fish))
                {
                    string id = fish + SGExtObject.Str(GameStatsId.Caught);
                    // The stat key is the fish name followed by the Caught stat name. The count is
                    // capped by the slot count, so 7 caught with 3 slots gives 3 displayers.
                    int cnt = (int)Maths.LimitMax(GameStats.Get(id), Fishing.FishingData.GetCatch(fish).AquariumSlot);

                    if (cnt == 0)
                    {
                        continue;
                    }

                    for (int i = 0; i < cnt; i++)
                    {
                        FishDisplayer displayer = Instantiate(fishDisplayer);
                        displayer.transform.SetParent(transform);
                        // The spawn position is drawn from the main camera's extents doubled on
                        // each axis, so fish start spread out in view.
                        displayer.transform.position = new Vector3(
                            Maths.RandSplit(SGExtCameraOrtho.Extents(Camera.main).x * 2),
                            Maths.RandSplit(SGExtCameraOrtho.Extents(Camera.main).y * 2)
                        );
                        displayer.Set(fish, fishAIData.Get(fish));
                    }
                }
            }
        }
    }
}

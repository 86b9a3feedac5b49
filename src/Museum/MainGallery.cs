/*
 * Builds the enemy gallery, walking NpcOrder.List and placing an EnemyView for each non-merc NPC
 * the player has killed at least once. Slots are kept for NPCs not yet killed, so each enemy has a
 * fixed place. Slots run in two rows with a wider gap after every five. Each EnemyView loads the
 * NPC's skeleton, moves it by a per-NPC offset, applies a skin when one applies, plays a fight
 * idle, and shows the NPC's info on hover.
 */
using UnityEngine;
using TorsaRen;
using Spine.Unity;
using TorsaRen.Animation;
using System.Collections.Generic;
using TorsaRen.UI;
using DG.Tweening;

namespace Museum
{
    public class EnemyView : SGButton
    {
        private SGAnimation anim;
        private SkeletonGraphic skeletonGraphic;
        private SGSkin skin;
        private NpcId id;

        protected override void Enter()
        {
            base.Enter();

            // Hovering shows the info panel for this NPC.
            MuseumInfo.Instance.ShowInfo(id);
        }

        public void Set(NpcId id)
        {
            this.id = id;
            Combat.NpcFighterDataStru data = NpcFighterData.Get(this.id);
            bool isSoul = data.Race == Race.Soul;
            anim = SGExtGameObject.GetComponentNamed<SGAnimation>(gameObject, "Anim");
            skeletonGraphic = gameObject.GetComponentInChildren<SkeletonGraphic>();

            // The skeleton asset path comes from the id turned into its name and back into NpcId.
            // Initialize(true) rebuilds the graphic with the new asset before the animation wraps
            // it.
            skeletonGraphic.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(ResourcePath.GetSkeleton(SGExtString.ToEnum<NpcId>(SGExtObject.Str(id))));
            skeletonGraphic.Initialize(true);

            anim.SetFromComponent("Enemy", "UI top", skeletonGraphic.gameObject, skeletonGraphic.transform);
            // All souls share one offset. Any other id must be listed in EnemyViewData.Position,
            // or the indexer throws.
            skeletonGraphic.transform.localPosition = isSoul ? EnemyViewData.SoulPos : EnemyViewData.Position[id];

            // Souls always go through the skin branch. Other NPCs do only when NpcSkinData marks
            // them skinnable.
            bool isSkinnable = isSoul || NpcSkinData.IsSkinnable(id);
            if (isSkinnable) //always update skin for souls
            {
                skin = NpcSkinData.Get(id);
                if (skin != null)
                {
                    // A soul's skin is cast to SoulSkin, which throws if NpcSkinData returns
                    // another type. Souls only show their main weapons instead of applying the
                    // whole skin.
                    if (isSoul)
                    {
                        ((AnimationSpine.SoulSkin)skin).ShowMainWeapons(anim);
                    }
                    else
                    {
                        skin.Apply(anim);
                    }
                }
            }

            // The idle animation, with a suffix chosen for the skin, is only played when a skin
            // was found.
            if (skin != null)
            {
                anim.Play(anim.TrySuffix("idleFight", NpcHelper.GetAnimSuffixForSkin(id, data.Race, skin)));
            }

            transform.SetAngleZ(Maths.RandSlipt(4));
        }
    }

    /// <summary>
    /// Offsets for each NPC skeleton inside an EnemyView, chosen per species. Souls use SoulPos
    /// instead of this table.
    /// </summary>
    public static class EnemyViewData
    {
        public static readonly Vector2 SoulPos = new Vector2(0, -1.05f);

        public static readonly Dictionary<NpcId, Vector2> Position = new Dictionary<NpcId, Vector2>
        {
            { NpcId.BatBlack,           new Vector2(0.05f,  -1.62f) },
            { NpcId.CrabRed,            new Vector2(-0.32f, -0.58f) },
            { NpcId.FoxHill,            new Vector2(-0.43f, -0.77f) },
            { NpcId.FoxMountain,        new Vector2(-0.43f, -0.77f) },
            { NpcId.Gnobul,             new Vector2(0f,     -0.8f) },
            { NpcId.Golem,              new Vector2(-0.25f, -2.84f) },
            { NpcId.MoskitoBlue,        new Vector2(0f,     -1.44f) },
            { NpcId.MoskitoRed,         new Vector2(0f,     -1.44f) },
            { NpcId.MoleBrown,          new Vector2(-0.84f, -0.57f) },
            { NpcId.MoleDark,           new Vector2(-0.84f, -0.57f) },
            { NpcId.MoleMama,           new Vector2(-0.21f, -1.31f) },
            { NpcId.Mushroom,           new Vector2(0.15f,  -0.8f) },
            { NpcId.Stumpy,             new Vector2(0.1f,   -0.64f) },
            { NpcId.Turtle,             new Vector2(-0.5f,  -0.67f) },
            { NpcId.GoblinBlunt,        new Vector2(-0.18f, -0.8f) },
            { NpcId.GoblinDaggers,      new Vector2(-0.18f, -0.8f) },
            { NpcId.GoblinSpear,        new Vector2(-0.18f, -0.8f) },
            { NpcId.GoblinStaff,        new Vector2(-0.18f, -0.8f) },
            { NpcId.GoblinSword,        new Vector2(-0.18f, -0.8f) },
            { NpcId.GoblinBoss,         new Vector2(-0.18f, -0.8f) },
            { NpcId.KoboldMiner,        new Vector2(-0.2f,  -0.68f) },
            { NpcId.KoboldSpitter,      new Vector2(-0.2f,  -0.68f) },
            { NpcId.KoboldBoomer,       new Vector2(-0.2f,  -0.68f) },
            { NpcId.KoboldBoss,         new Vector2(-0.2f,  -0.68f) },
            { NpcId.OrcBlunt,           new Vector2(-0.3f,  -1.2f) },
            { NpcId.OrcGreat,           new Vector2(-0.3f,  -1.2f) },
            { NpcId.OrcStaff,           new Vector2(-0.3f,  -1.2f) },
            { NpcId.OrcSword,           new Vector2(-0.3f,  -1.2f) },
            { NpcId.OrcBoss,            new Vector2(-0.3f,  -1.2f) },
            { NpcId.WarthugSpear,       new Vector2(-0.54f, -1.2f) },
            { NpcId.WarthugSword,       new Vector2(-0.54f, -1.2f) },
            { NpcId.WarthugGreat,       new Vector2(-0.54f, -1.2f) },
            { NpcId.Pupsy,              new Vector2(-0.51f, -2.07f) },
            { NpcId.Trainer,            new Vector2(0, -1.05f) },
            { NpcId.Soph,               new Vector2(0, -1.16f) },
        };
    }

    public class MainGallery : MainBase
    {
        [SerializeField]
        private float intervalX;
        [SerializeField]
        private float intervalY;
        [SerializeField]
        private float beamInterval;
        [SerializeField]
        private EnemyView enemyView;
        [SerializeField]
        private Transform container;

        protected override void Start()
        {
            base.Start();

            // half is taken from the whole list, mercs included, but i counts only the non-merc
            // entries.
            int half = NpcOrder.List.Count / 2;
            int i = 0;
            float x = 0;
            var list = NpcOrder.List;
            int c = 0;

            foreach (NpcId id in list)
            {
                if (NpcHelper.IsMerc(id))
                {
                    continue;
                }

                string gsid = id + SGExtObject.Str(GameStatsId.Killed);
                float killed = GameStats.Get(gsid);

                // NPCs with no kills get no view, but still advance i and x below, so their slot
                // is left empty.
                if (killed > 0)
                {
                    EnemyView ev = Instantiate(enemyView);
                    ev.transform.SetParent(container);
                    ev.transform.localPosition = new Vector2(x, i < half ? 0 : intervalY);
                    ev.Set(id);
                }

                i++;
                c++;
                // After every fifth slot in a row, the step is beamInterval instead of intervalX.
                // So with intervalX 2 and beamInterval 3, slots 0 to 4 sit at 0, 2, 4, 6 and 8,
                // and slot 5 at 11.
                if (c >= 5)
                {
                    c = 0;
                    x += beamInterval;
                }
                else
                {
                    x += intervalX;
                }

                // On reaching half, x and the group counter reset, so the next slot starts the
                // second row, at intervalY, from the left edge.
                if (i == half)
                {
                    c = 0;
                    x = 0;
                }
            }
        }

        private void Update()
        {
            // This debug shortcut empties the container and runs Start again, base.Start included,
            // to rebuild the gallery.
            if (SGDebug.IsPressing && Input.GetKeyDown(KeyCode.G))
            {
                container.gameObject.Clear();
                Start();
            }
        }
    }
}

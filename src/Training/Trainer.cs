/*
 * Animated trainer opponent. Its SGAnimation arrives by Zenject injection; Start then loads the
 * trainer skeleton, draws it at sort order 10, sets blend times between its attack, load, block,
 * roll and hit animations, and starts idleFight.
 */
using TorsaRen;
using Spine.Unity;
using Zenject;

namespace Training
{
    public class Trainer : SGBehaviour
    {
        public SGAnimation Anim { get; private set; }

        /// <summary>
        /// Start depends on this injection having run first, since it uses Anim right away.
        /// </summary>
        [Inject]
        private void Init(SGAnimation anim) => Anim = anim;

        protected override void Start()
        {
            base.Start();

            Anim.SetFromResources(name, "fighters", ResourcePath.GetSkeleton(NpcId.Trainer), transform);
            Anim.SortOrder = 10;

            Anim.SetMixAllTo(0f, "attackMeleeUp", 0f);
            Anim.SetMixAllTo(0f, "attackMeleeSide", 0f);
            Anim.SetMixAllTo(0f, "getHit", 0.2f);
            Anim.SetMixAllTo(0.1f, "roll", 0.1f);

            Anim.SetMixGroup(0.15f, AnimId.AllAtkAgility);
            Anim.SetMixGroup(0.15f, AnimId.AllLoadAgility);
            Anim.SetMixManyToMany(0.15f, AnimId.AllAtkAgility, AnimId.AllLoadAgility, 0.15f);
            Anim.SetMixOneToMany(0.15f, "idleFight", AnimId.AllLoadAgility, -1f);
            Anim.SetMixAllTo(0f, "getBlockUp", -1f);
            Anim.SetMixAllTo(0f, "getBlockSide", -1f);

            Idle();
        }

        public virtual void Idle() => Anim.Play("idleFight", true);
    }
}

using Combat;
using Hero;
using Pet;
using TorsaRen;

namespace resources {
    /// <summary>
    /// Experience of the equipped pet, kept in PetState as its total xp; levels follow the same
    /// curve as the hero's over the pet's xp range, ten times smaller.
    /// </summary>
    public class XpPet {
        /// <summary>
        /// Pet xp per hero xp, the ratio of their xp ranges, so a kill levels both alike.
        /// </summary>
        public const float HeroRatio = (float)HeroSettings.XpPetNeededBase / HeroSettings.XpNeededBase;

        private readonly XpSystem xpSystem = new XpSystem();
        private readonly PetState petState;
        private readonly XPSettings settings;
        private readonly XpCoef xpCoef;

        public XpPet(PetState petState, XPSettings settings, XpCoef xpCoef) {
            this.petState = petState;
            this.settings = settings;
            this.xpCoef = xpCoef;
            xpSystem.SetEvolution(HeroSettings.LevelMax, HeroSettings.XpPetNeededBase, HeroSettings.XpPetNeededMax, settings.XpNeededCurve);
        }

        /// <summary>
        /// Total xp of the equipped pet.
        /// </summary>
        public float Value { get { return petState.Get(petState.Equipped).TotalXp; } }

        public int Level { get { return getLevel(Value); } }

        /// <summary>
        /// Xp from the equipped pet's level to the next.
        /// </summary>
        public float Needed { get { return xpSystem.GetNeededForLevel(Level); } }

        /// <summary>
        /// The xp a kill gives the hero, scaled to the pet's range.
        /// </summary>
        public void Increase(FighterEnemy enemy, int totalNbWave) {
            Increase(settings.EnemyKilled.Get(enemy.Level, totalNbWave) * HeroRatio);
        }

        public void Increase(float value) {
            petState.IncreaseXp(petState.Equipped, value * (1f + xpCoef.GlobalCoef));
        }

        /// <summary>
        /// Total xp at which a pet reaches the given level.
        /// </summary>
        public float GetTotalXpFromLevel(int level) {
            float total = 0f;
            for (int i = getLevel(0f); i < level; i++) total += xpSystem.GetNeededForLevel(i);
            // A millionth more: Level takes the costs off one by one, which can fall a float
            // rounding short of their sum.
            return total * 1.000001f;
        }

        private int getLevel(float totalXp) {
            xpSystem.Value = totalXp;
            return xpSystem.Level;
        }

        public override string ToString() {
            return petState.Equipped + ": Value " + Value + ", Level " + Level + ", Needed " + Needed;
        }
    }
}

using Home;

namespace resources {
    /// <summary>
    /// Bonus on every experience gain, shown as "x" + (1 + GlobalCoef): each built home part adds
    /// its share of 1, and each endless rank of shell A adds 0.1.
    /// </summary>
    public class XpCoef {
        public const float EndlessRankA = 0.1f;

        private readonly HomeState homeState;
        private readonly EndlessState endlessState;

        public XpCoef(HomeState homeState, EndlessState endlessState) {
            this.homeState = homeState;
            this.endlessState = endlessState;
        }

        public float GlobalCoef {
            get { return homeState.Completion.Ratio + endlessState.GetRank(ShellType.A) * EndlessRankA; }
        }
    }
}

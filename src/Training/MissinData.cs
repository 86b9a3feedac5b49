/*
 * Defines the mission sequence and goals for each stat and tracks the current mission during a
 * training session. MissionData cycles each stat through a fixed order of mission types, and each
 * full pass raises the goal by a step up to an optional cap. MissionManager reads the mission
 * number from MissionState and asks MissionData for its type and goal. It then gathers values sent
 * by the training code until the goal is met. At that point it stores the next number and, once
 * the UI completion animation ends, starts the next mission. Progress on Star and StatsUp missions
 * is saved in state.
 */
using Hero;
using TorsaRen;
using System.Collections.Generic;

namespace Training
{
    public class MissionData
    {
        /// <summary>
        /// The order in which mission types repeat for each stat; all five stats use the same
        /// five-type cycle.
        /// </summary>
        private Dictionary<MainStats, List<MissionType>> order;
        /// <summary>
        /// Goal parameters per stat and mission type: start value, increase per full cycle, and
        /// cap.
        /// </summary>
        private Dictionary<MainStats, Dictionary<MissionType, MissionDataStru>> goal;

        public MissionData()
        {
            order = new Dictionary<MainStats, List<MissionType>>{
            { MainStats.Melee, new List<MissionType>(){MissionType.Combo, MissionType.Star, MissionType.NoMistake, MissionType.ComboStar, MissionType.StatsUp} },
            { MainStats.Range, new List<MissionType>(){MissionType.Combo, MissionType.Star, MissionType.NoMistake, MissionType.ComboStar, MissionType.StatsUp} },
            { MainStats.Magic, new List<MissionType>(){MissionType.Combo, MissionType.Star, MissionType.NoMistake, MissionType.ComboStar, MissionType.StatsUp} },
            { MainStats.Defense, new List<MissionType>(){MissionType.Combo, MissionType.Star, MissionType.NoMistake, MissionType.ComboStar, MissionType.StatsUp} },
            { MainStats.Agility, new List<MissionType>(){MissionType.Combo, MissionType.Star, MissionType.NoMistake, MissionType.ComboStar, MissionType.StatsUp} }
        };
            // The Combo and Star caps come from entry 6 of the stat's combo requirement tables.
            goal = new Dictionary<MainStats, Dictionary<MissionType, MissionDataStru>>{
            { MainStats.Melee, new Dictionary<MissionType, MissionDataStru>(){
                { MissionType.Combo, new MissionDataStru(25, 7, maxCombo(MainStats.Melee)) },
                { MissionType.Star, new MissionDataStru(10, 4, maxComboStar(MainStats.Melee)) },
                { MissionType.ComboStar, new MissionDataStru(5,  2, 50) },
                { MissionType.NoMistake, new MissionDataStru(15, 2, 60) },
                { MissionType.StatsUp, new MissionDataStru(3, 1) }
            }},
            { MainStats.Range, new Dictionary<MissionType, MissionDataStru>(){
                { MissionType.Combo, new MissionDataStru(25, 7, maxCombo(MainStats.Range)) },
                { MissionType.Star, new MissionDataStru(10, 4, maxComboStar(MainStats.Range)) },
                { MissionType.ComboStar, new MissionDataStru(5,  2, 50) },
                { MissionType.NoMistake, new MissionDataStru(15, 2, 60) },
                { MissionType.StatsUp, new MissionDataStru(3, 1) }
            }},
            { MainStats.Magic, new Dictionary<MissionType, MissionDataStru>(){
                { MissionType.Combo, new MissionDataStru(18, 5, maxCombo(MainStats.Magic)) },
                { MissionType.Star, new MissionDataStru(4,  2, maxComboStar(MainStats.Magic)) },
                { MissionType.ComboStar, new MissionDataStru(3,  1, 25) },
                { MissionType.NoMistake, new MissionDataStru(10, 1, 60) },
                { MissionType.StatsUp, new MissionDataStru(3, 1) }
            }},
            { MainStats.Defense, new Dictionary<MissionType, MissionDataStru>(){
                { MissionType.Combo, new MissionDataStru(25, 7, maxCombo(MainStats.Defense)) },
                { MissionType.Star, new MissionDataStru(8,  4, maxComboStar(MainStats.Defense)) },
                { MissionType.ComboStar, new MissionDataStru(5,  2, 50) },
                { MissionType.NoMistake,  new MissionDataStru(15, 2, 60) },
                { MissionType.StatsUp, new MissionDataStru(3, 1) }
            }},
            { MainStats.Agility, new Dictionary<MissionType, MissionDataStru>(){
                { MissionType.Combo, new MissionDataStru(10, 4, maxCombo(MainStats.Agility)) },
                { MissionType.Star, new MissionDataStru(5,  3, maxComboStar(MainStats.Agility)) },
                { MissionType.ComboStar, new MissionDataStru(4,  1, 50) },
                { MissionType.NoMistake,  new MissionDataStru(15, 2, 60) },
                { MissionType.StatsUp, new MissionDataStru(3, 1) }
            }}
        };
        }

        private int maxCombo(MainStats stats)
        {
            // Reads entry 6 of the stat's combo table as the cap, so the table must hold at least
            // seven values.
            return TrainingMedalData.RequirementCombo[stats + GameStatsId.Combo.Str()][6];
        }
        private int maxComboStar(MainStats stats)
        {
            return TrainingMedalData.RequirementCombo[stats + GameStatsId.ComboStar.Str()][6];
        }

        public int GetGoal(MainStats stats, int num)
        {
            MissionType type = GetType(stats, num);
            MissionDataStru d = goal[stats][type];
            int count = order[stats].Count;
            // The goal grows by step each time the whole order has been cycled. Example: Melee
            // mission 5 with five types is Combo at 25 + 7 * 1 = 32, lowered to the cap if it is
            // larger.
            int value = d.start + d.step * (num / count);
            if (d.max != -1 && value > d.max) value = d.max;
            return value;
        }

        public MissionType GetType(MainStats trainingType, int num)
        {
            List<MissionType> missionOrder = order[trainingType];

            // Example: num 7 with five types gives index 2, NoMistake.
            return missionOrder[num % missionOrder.Count];
        }

        public bool HasSavableProgess(MissionType type)
        {
            // Only these two types keep partial progress between sessions; the other types restart
            // from zero.
            return type == MissionType.StatsUp || type == MissionType.Star;
        }
    }

    public class MissionManager
    {
        public delegate void CompleteMissionCallback(int missionNum);
        public event CompleteMissionCallback OnComplete;

        public MissionState State { get; set; }

        private MissionType type;
        private int num;

        private int curr;
        private int goal;

        /// <summary>
        /// completing blocks further Send and Fail calls between reaching the goal and the next
        /// Start.
        /// </summary>
        private bool completing;
        private bool running;

        private MissionData data;

        [Zenject.Inject]
        private void Init(MissionData data, MissionState state)
        {
            this.data = data;
            State = state;
        }

        public void Fail(MissionType sentType)
        {
            if (Tutorial.Running) return;
            // A fail resets progress to zero, and the fail feedback plays only if some progress
            // was lost.
            if (running && !completing && type == sentType)
            {
                if (curr > 0) MainTraining.UI.MissionUI.Fail();
                curr = 0;
                MainTraining.UI.MissionUI.UpdateView(curr, goal);
            }
        }

        public void Send(MissionType sentType, int value = 1)
        {
            if (Tutorial.Running) return;
            if (running && !completing && type == sentType)
            {
                // Combo types report the current combo length, so the value replaces progress;
                // other types add to it.
                if (type == MissionType.Combo || type == MissionType.ComboStar) curr = value;
                else curr += value;
                if (curr >= goal)
                {
                    completing = true;
                    // Progress is capped at the goal. The next mission number is stored before the
                    // UI completion callback calls Start, which reads it back.
                    curr = goal;
                    State.SetNum(MainTraining.Current, num + 1);
                    MainTraining.UI.MissionUI.Complete(delegate
                    {
                        Start(false);
                    });

                    State.SetCurrentProgress(MainTraining.Current, 0);

                    // Listeners receive the number of the mission just completed, not the new one.
                    OnComplete?.Invoke(num);
                }
                if (data.HasSavableProgess(type)) State.SetCurrentProgress(MainTraining.Current, curr);
                MainTraining.UI.MissionUI.UpdateView(curr, goal);
            }
        }

        public void Start(bool initialCall)
        {
            if (Tutorial.Running || !MainTraining.Running) return;
            completing = false;
            num = State.GetNum(MainTraining.Current);
            type = data.GetType(MainTraining.Current, num);

            int stat = StatsRankHelper.Rank(MainTraining.Current);
            // A mission runs while num is at most the mission requirement of the next rank, or
            // always at rank 5. The running flag is passed to the UI either way.
            bool isBelowSpecialActivation = num <= TrainingMedalData.GetRequirementMission(stat + 1);
            running = stat == 5 || isBelowSpecialActivation;

            if (!initialCall) MainTraining.UI.ObjectiveUI.CheckMission();
            // Saved progress is restored only on the first call of a session; each following
            // mission starts at zero.
            if (initialCall && data.HasSavableProgess(type)) curr = State.GetCurrentProgress(MainTraining.Current);
            else curr = 0;
            goal = data.GetGoal(MainTraining.Current, num);
            MainTraining.UI.MissionUI.StartMission(running, stat, num, type, goal);
            MainTraining.UI.MissionUI.UpdateView(curr, goal);
        }
    }
    /// <summary>
    /// A max of -1 means no cap; GetGoal checks for it before clamping.
    /// </summary>
    public class MissionDataStru
    {
        public readonly int start;
        public readonly int max;
        public readonly int step;

        public MissionDataStru(int start, int step, int max = -1)
        {
            this.start = start;
            this.step = step;
            this.max = max;
        }
    }
}

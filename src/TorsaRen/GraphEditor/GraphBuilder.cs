/*
 * Editor-time tool that walks every Vertex under this object, renames each one by its stage role
 * and refreshes its button icon. It writes balance reports into scene Text labels: environment
 * counts, enemy counts split into normal and soul enemies, and per-set armor and ring totals with
 * a too-few or too-many marker. It also rebuilds two curves plotting waves and enemies per combat
 * stage. Each UpdateAll call redoes the counts, logs and curves from scratch. Every vertex must
 * carry a StageDataBehaviour and a StageButton.
 */
using UnityEngine;
using Map;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

namespace TorsaRen.GraphEditor {
    public class GraphBuilder : MonoBehaviour {

        [SerializeField]
        AnimationCurve wavesPerStage;

        [SerializeField]
        AnimationCurve EnemiesPerStage;

        [Header("Vertex Info")]
        [Tooltip("Prefab used to create Vertexs"), SerializeField]
        GameObject vertexPrefab;

        [Tooltip("Default name applied to generated Vertex. Required to be indexed."), SerializeField]
        string defaultName ="default";

        /// <summary>
        /// Target totals per set, checked by getError; only Armor and Ring have entries, matching
        /// the two types getError is called with.
        /// </summary>
        Dictionary<EquipmentLoot, int> LootRequired = new Dictionary<EquipmentLoot, int>() { { EquipmentLoot.Armor, 6 }, { EquipmentLoot.Ring, 1 }, };

        /// <summary>
        /// Report labels, found by GameObject name on first use and cached for later passes.
        /// </summary>
        Text logEnv, logSet, logArmor, logArmorError, logRing, logRingError, logWarning, logEnemy, logEnemySoul;

        public GameObject VertexPrefab { get { return vertexPrefab; } }

        /// <summary>
        /// Names a newly added vertex and refreshes the graph.
        /// </summary>
        public void AddVertex(GameObject p) {
            // The name keeps defaultName as its prefix. As a result, UpdateAll's last naming
            // branch renames a new non-combat, non-Fishing vertex after its target scene, while
            // combat vertices get an index.
            p.name = defaultName + "New";
            UpdateAll();

        }

        /// <summary>
        /// Returns an array of all the vertex currently in the graph.
        /// </summary>
        public Vertex[] AllVertices {
            // Passing true includes inactive children; the order returned is the order in which
            // UpdateAll numbers stages.
            get { return GetComponentsInChildren<Vertex>(true); }
        }

        public void UpdateAll() {
            if (!Application.isPlaying && gameObject != null) {
                int stages = 0;
                int dungeons = 0;

                // Each pass replaces the curves. The two seed keys sit at negative times, before
                // stage index 0, so no stage key lands on them.
                EnemiesPerStage = new AnimationCurve();
                EnemiesPerStage.AddKey(-0.1f, 0);
                EnemiesPerStage.AddKey(-0.2f, 10);
                wavesPerStage = new AnimationCurve();
                wavesPerStage.AddKey(-0.1f, 0);
                wavesPerStage.AddKey(-0.2f, 8);

                if (logEnv == null) logEnv = GameObject.Find("LogEnv").GetComponent<Text>();
                if (logSet == null) logSet = GameObject.Find("LogSet").GetComponent<Text>();
                if (logArmor == null) logArmor = GameObject.Find("LogArmor").GetComponent<Text>();
                if (logArmorError == null) logArmorError = GameObject.Find("LogArmorError").GetComponent<Text>();
                if (logRing == null) logRing = GameObject.Find("LogRing").GetComponent<Text>();
                if (logRingError == null) logRingError = GameObject.Find("LogRingError").GetComponent<Text>();
                if (logEnemy == null) logEnemy = GameObject.Find("LogEnemy").GetComponent<Text>();
                if (logEnemySoul == null) logEnemySoul = GameObject.Find("LogEnemySoul").GetComponent<Text>();
                if (logWarning == null) logWarning = GameObject.Find("LogWarning").GetComponent<Text>();

                logEnv.text = "ENVIRONMENT\n";
                logSet.text = "SET\n";
                logArmor.text = "A\n";
                logArmorError.text = "\n";
                logRing.text = "R\n";
                logRingError.text = "\n";
                logEnemy.text = "ENEMIES\n";
                logEnemySoul.text = "ENEMIES SOUL\n";
                logWarning.text = string.Empty;

                Dictionary<EnvironmentId, int> environmentCount = new Dictionary<EnvironmentId, int>();
                foreach (EnvironmentId envid in SGUtils.EnumToArray<EnvironmentId>())
                    environmentCount[envid] = 0;

                // Every NpcId string is pre-seeded with zero so the increments can index directly;
                // each enemy string in a wave must equal some NpcId's Str() to have a key here.
                Dictionary<string, int> enemyCount = new Dictionary<string, int>();
                foreach (NpcId npcId in SGUtils.EnumToArray<NpcId>())
                    enemyCount[npcId.Str()] = 0;

                Dictionary<SetId, Dictionary<EquipmentLoot, int>> per_set_loot = new Dictionary<SetId, Dictionary<EquipmentLoot, int>>();

                foreach (SetId set in SGUtils.EnumToArray<SetId>()) {
                    per_set_loot[set] = new Dictionary<EquipmentLoot, int>();

                    foreach (EquipmentLoot lootType in SGUtils.EnumToArray<EquipmentLoot>())
                        if (lootType != EquipmentLoot.None)
                            per_set_loot[set].Add(lootType, 0);
                }

                foreach (Vertex vertex in AllVertices) {

                    StageDataBehaviour stage = vertex.GetComponent<StageDataBehaviour>();
                    StageButton editor = vertex.GetComponent<StageButton>();

                    if (stage.LootType != EquipmentLoot.None)
                        per_set_loot[stage.LootId][stage.LootType] += stage.LootNb;

                    if (stage.Combat) {

                        // x is the combat stage index before the naming step below advances it, so
                        // the vertex named default3 plots at x = 3.
                        Keyframe k = new Keyframe(stages, stage.waves.Length, 0, 0, 0, 0);
                        k.weightedMode = WeightedMode.None;
                        wavesPerStage.AddKey(k);

                        environmentCount[stage.Environment]++;

                        int totalEnemies = 0;
                        foreach (CombatWave c in stage.waves) {
                            // Counts every enemy entry in every wave, duplicates included; a stage
                            // with waves of 3 and 4 entries plots 7.
                            totalEnemies += c.EnemiesString.Length;
                            foreach (string enemy in c.EnemiesString) enemyCount[enemy]++;
                        }

                        k = new Keyframe(stages, totalEnemies, 0, 0, 0, 0);
                        k.weightedMode = WeightedMode.None;
                        EnemiesPerStage.AddKey(k);
                    }

                    // Order matters here. A CombatTest stage keeps that name and does not advance
                    // the stage index even when it is a combat stage. Fishing scenes have their
                    // own counter, so the third Fishing vertex ends in 2.
                    if (stage.CombatTest != 0) vertex.name = "CombatTest";
                    else if (stage.Combat) {vertex.name = defaultName + stages; stages++;}
                    else if (stage.TargetScene == ScenesId.Fishing) {vertex.name = ScenesId.Fishing.Str() + dungeons; dungeons++;}
                    else if (vertex.name.StartsWith(defaultName)) vertex.name = stage.TargetScene.Str();

                    editor.SetIcon(stage.FlagCut, stage.Combat, stage.TargetScene);

                }


                // The dictionary is rebuilt from entries sorted by ascending count, which sets the
                // order in which its lines are appended; None is left out of the log.
                environmentCount = environmentCount.OrderBy(pair => pair.Value).ToDictionary(pair => pair.Key, pair => pair.Value);
                foreach (var pair in environmentCount) if (pair.Key != EnvironmentId.None) logEnv.text += pair.Value + " x " + pair.Key + "\n";

                enemyCount = enemyCount.OrderBy(pair => pair.Value).ToDictionary(pair => pair.Key, pair => pair.Value);
                foreach (var pair in enemyCount) {

                    string enemyName = pair.Key;
                    // Enemies with a count of zero are left out of both enemy logs, as are the
                    // listed NPCs, names with the SoulMerc prefix and names containing Boss.
                    if (pair.Value == 0 || enemyName.StartsWith("SoulMerc") || enemyName == NpcId.Pupsy.Str() || enemyName == NpcId.None.Str() || enemyName == NpcId.Trainer.Str() || enemyName == NpcId.Soph.Str() || enemyName == NpcId.SoulElyne.Str() || enemyName.Contains("Boss")) continue;

                    // Soul enemies go to their own log with the four-letter Soul prefix cut off,
                    // so 3 of SoulX prints as 3 x X.
                    if (!enemyName.StartsWith("Soul")) logEnemy.text += pair.Value + " x " + enemyName + "\n";
                    else logEnemySoul.text += pair.Value + " x " + enemyName.Substring(4) + "\n";

                }



                // Each set appends one line to all five loot logs, so the columns stay aligned row
                // by row.
                foreach (var pair in per_set_loot) {

                    logSet.text += pair.Key + "\n";
                    logArmor.text += pair.Value[EquipmentLoot.Armor] + "\n";
                    logRing.text += pair.Value[EquipmentLoot.Ring] + "\n";

                    logArmorError.text += getError(pair, EquipmentLoot.Armor) + "\n";
                    logRingError.text += getError(pair, EquipmentLoot.Ring) + "\n";
                }

            }
        }

        string getError(KeyValuePair<SetId, Dictionary<EquipmentLoot, int>> pair, EquipmentLoot lootType) {
            int curr = pair.Value[lootType];

            // The Basic set's armor is held to exactly one piece instead of the table's six.
            if (pair.Key == SetId.Basic && lootType == EquipmentLoot.Armor) {
                return (curr < 1 ? "+" : (curr > 1 ? "-" : string.Empty));
            }

            // A plus sign means more is needed and a minus sign means too many. For example, a
            // non-Basic set with 4 armor gives +, and one with 6 gives an empty string.
            if (curr < LootRequired[lootType]) return "+";
            else if (curr > LootRequired[lootType]) return "-";
            else return string.Empty;

        }

        /// <summary>
        /// Lists every stage holding the given loot as name(count) entries, each followed by a
        /// comma and a space, so the result ends with one.
        /// </summary>
        string getStagesContaining(SetId lootId, EquipmentLoot lootType) {
            string containing = string.Empty;
            foreach (Vertex vertex in AllVertices) {
                StageDataBehaviour stage = vertex.GetComponent<StageDataBehaviour>();
                if (stage.LootId == lootId && stage.LootType == lootType) containing += stage.name + "(" + stage.LootNb + "), ";

            }
            return containing;
        }

    }

}

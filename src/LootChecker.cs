/*
 * Runs in the editor as well as in play mode, gathers every StageDataBehaviour under this object
 * on Awake, and walks them when the debug key is held and S is pressed.
 */
using UnityEngine;
using TorsaRen;

[ExecuteInEditMode]
public class LootChecker : SGBehaviour {
    Map.StageDataBehaviour[] stages;

    protected override void Awake() {
        base.Awake();
        stages = GetComponentsInChildren<Map.StageDataBehaviour>(true);
    }
    void Update() {
        if (SGDebug.IsPressing && Input.GetKeyDown(KeyCode.S)) {
            foreach (var s in stages) {
            }
        }
    }
}

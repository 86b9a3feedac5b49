/*
 * Draws arrows for scene visualisation. The gizmo overloads draw a shaft from pos to pos +
 * direction and add two head strokes at the tip. The debug overloads draw only the shaft, using
 * Debug.DrawRay. Every gizmo call also logs pos to the console.
 */
using UnityEngine;

namespace TorsaRen.GraphEditor {
    public static class DrawArrow {
        public static void ForGizmo(Vector3 pos, Vector3 direction, float arrowHeadLength = 2.0f, float arrowHeadAngle = 20.0f) {

            Debug.Log(pos);
            Gizmos.DrawRay(pos, direction);

            // This overload turns the head strokes about Y, like the colored one, so the two heads
            // lie in the same plane.
            Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(0.0f, 180 + arrowHeadAngle, 0.0f) * new Vector3(0.0f, 0.0f, 1.0f);
            Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(0.0f, 180 - arrowHeadAngle, 0.0f) * new Vector3(0.0f, 0.0f, 1.0f);
            Gizmos.DrawRay(pos + direction, right * arrowHeadLength);
            Gizmos.DrawRay(pos + direction, left * arrowHeadLength);
        }

        public static void ForGizmo(Vector3 pos, Vector3 direction, Color color, float arrowHeadLength = 2.0f, float arrowHeadAngle = 20.0f) {

            Debug.Log(pos);

            // Gizmos.color stays set after this call, so later gizmo drawing in the same pass uses
            // this color too.
            Gizmos.color = color;

            Gizmos.DrawRay(pos, direction);

            // Each stroke is the reverse of direction, swung by arrowHeadAngle either way about
            // the arrow's local Y axis. With the default of 20, the strokes sit at 160 and 200
            // degrees from direction, each 20 degrees off pointing straight back.
            Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(0.0f, 180 + arrowHeadAngle, 0.0f) * new Vector3(0.0f, 0.0f, 1.0f);
            Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(0.0f, 180 - arrowHeadAngle, 0.0f) * new Vector3(0.0f, 0.0f, 1.0f);
            Gizmos.DrawRay(pos + direction, right * arrowHeadLength);
            Gizmos.DrawRay(pos + direction, left * arrowHeadLength);
        }


        public static void ForDebug(Vector3 pos, Vector3 direction, float arrowHeadLength = 2.0f, float arrowHeadAngle = 20.0f) {
            Debug.DrawRay(pos, direction);
        }

        public static void ForDebug(Vector3 pos, Vector3 direction, Color color, float arrowHeadLength = 2.0f, float arrowHeadAngle = 20.0f) {
            Debug.DrawRay(pos, direction, color);
        }

    }
}

/*
 * Moves its object toward the mouse's world position on each Update or FixedUpdate, snapping when
 * intertia is zero, and can also turn it toward the mouse.
 */
using UnityEngine;

namespace TorsaRen
{
    public class FollowMouse : SGBehaviour
    {
        [SerializeField]
        private float intertia;

        [SerializeField]
        private bool lookAtMouse;

        [SerializeField]
        private Vector3 offset;

        [SerializeField]
        private bool fixedUpdate;

        private void move()
        {
            Vector3 pos = SGExtCameraOrtho.MousePos(Camera.main);
            if (intertia == 0)
            {
                transform.position = new Vector3(pos.x, pos.y, 0) + offset;
            }
            else
            {
                // Covers 1/intertia of the remaining gap per call: intertia 4 and a gap of 8 moves
                // 2, then 1.5; offset is only added when snapping.
                transform.position += new Vector3((pos.x - transform.position.x) / intertia, (pos.y - transform.position.y) / intertia);
            }

            if (lookAtMouse)
            {
                transform.rotation = Maths.Angle2D(Maths.Angle360(transform.position, pos));
            }
        }

        void Update()
        {
            if (fixedUpdate) return;
            move();
        }

        void FixedUpdate()
        {
            if (!fixedUpdate) return;
            move();
        }
    }
}

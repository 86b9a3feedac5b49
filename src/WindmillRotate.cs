/*
 * Spins the object around z at a speed that eases toward a random target. Each time the elapsed
 * counter passes the current duration, it picks a new target speed and a new random duration.
 */
using DG.Tweening;
using TorsaRen;
using UnityEngine;

public class WindmillRotate : MonoBehaviour {
    [SerializeField]
    private Couple speedLimit;
    [SerializeField]
    private Couple intervalLimit;
    [SerializeField]
    private float speedPitch;

    private float interval;
    private float intervalTarget;

    private float speed;
    private float speedTarget;

    private void Start () {
        interval = 0;
        speed = speedLimit.Rand;
        setSpeedTarget();
    }

    private void setSpeedTarget () {
        intervalTarget = intervalLimit.Rand;
        speedTarget = speedLimit.Rand;
    }

    private void Update () {
        transform.Rotate(0, 0, speed*SGTime.SmoothScaled);

        // Skips easing when the step would be zero, for example when speedPitch is 0.
        if (speedPitch*SGTime.SmoothScaled != 0) speed = Maths.TargetValue(speed, speedTarget, speedPitch*SGTime.SmoothScaled);

        interval += SGTime.SmoothScaled;
        if (interval >= intervalTarget) {
            interval = 0;
            setSpeedTarget();
        }
    }
}

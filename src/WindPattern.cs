/*
 * Plays a recurring wind gust. At a random interval the object jumps to a random point near the
 * top-left of the main camera view, takes a random size, resets its spline cursor, and after 0.25
 * s starts moving and trailing. Update stops the trail once the cursor reaches the end of the
 * curve, and keeps the cursor speed scaled by size and the game time scale.
 */
using BansheeGz.BGSpline.Components;
using DG.Tweening;
using JetBrains.Annotations;
using TorsaRen;
using UnityEngine;

public class WindPattern : MonoBehaviour {
    [SerializeField]
    private WindConfig data;

    private const string TweenDelayedCall = "WindPatternDelayedCall";

    private float size;
    private TrailRenderer trail;
    private BGCcCursorChangeLinear cursorChangeLinear;
    private BGCcCursor cursor;

    private void Awake () {
        trail = GetComponentInChildren<TrailRenderer>(true);
        cursor = GetComponentInChildren<BGCcCursor>(true);
        cursorChangeLinear = GetComponentInChildren<BGCcCursorChangeLinear>(true);

        cursor.DistanceRatio = 0;
        stopEmtting();
        // Every delayed call carries the same id so OnDestroy can kill the pending chain; passing
        // false makes the delays follow the time scale.
        DOVirtual.DelayedCall(data.Interval.Rand, spawn, false).SetId(TweenDelayedCall);
    }

    private void OnDestroy () {
        DOTween.Kill(TweenDelayedCall, false);
    }

    private void spawn () {
        var cam = Camera.main;

        transform.position = new Vector3(cam.Left() + cam.Extents().x*1.2f*Maths.Rand,
                                         cam.Top() - 1 - cam.Extents().y*0.7f*Maths.Rand);
        size = data.Scale.Rand;
        transform.localScale = Vector3.one*size;

        trail.endColor = trail.startColor = data.TrailColor;
        trail.startWidth = data.Width*size;
        cursorChangeLinear.Speed = data.Speed*size;
        cursor.DistanceRatio = 0;

        DOVirtual.DelayedCall(0.25f, startEmitting, false).SetId(TweenDelayedCall);
        // Scheduling the next spawn from inside spawn keeps the cycle running until the object is
        // destroyed.
        DOVirtual.DelayedCall(data.Interval.Rand, spawn, false).SetId(TweenDelayedCall);
    }

    private void startEmitting () {
        cursorChangeLinear.Stopped = false;
        trail.emitting = true;
    }

    private void stopEmtting () {
        cursorChangeLinear.Stopped = true;
        trail.emitting = false;
    }

    private void Update () {
        if (cursor.DistanceRatio >= 1) stopEmtting();

        cursorChangeLinear.Speed = data.Speed*size*SGTime.Scale;
    }
}

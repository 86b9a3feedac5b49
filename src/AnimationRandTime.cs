/*
 * Starts the Spine animation on track 0 at a point picked by scaling its full duration by
 * Maths.Rand, so instances sharing one skeleton animation start out of step.
 */
using TorsaRen;
using Spine;
using Spine.Unity;

public class AnimationRandTime : SGBehaviour
{
    private TrackEntry trackEntry;
    private SkeletonAnimation skelAnim;

    protected override void Start()
    {
        base.Start();
        skelAnim = GetComponent<SkeletonAnimation>();
        TrackEntry track = skelAnim.AnimationState.Tracks.Items[0];
        string animId = track.Animation.Name;
        float duration = skelAnim.Skeleton.Data.FindAnimation(animId).Duration;

        // Random
        track.TrackTime = duration * Maths.Rand;
    }

}

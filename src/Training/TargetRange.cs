/*
 * Sizes and places range targets from a random depth level. setScale builds Depth from the
 * animation or the sprites, draws its level through the ScaleByDepth curve, and derives scale from
 * ScaleLimits at 1 − Depth.Ratio. setPosition reads that same Depth.Ratio to choose the Y within
 * the spawn band and to widen the X band by up to 5.3 (fully at ratio 0, not at all at ratio 1).
 */
using TorsaRen;
using UnityEngine;

namespace Training
{
    public class TargetRange : TargetBase, IPoolable
    {
        protected Couple xSpawnArea, ySpawnArea;

        protected override void setPosition()
        {
            float depthSpawnEnlargement = 5.3f * (1 - Depth.Ratio);
            xSpawnArea = new Couple(TopL.position.x - depthSpawnEnlargement, TopR.position.x + depthSpawnEnlargement);

            ySpawnArea = new Couple(BotL.position.y, TopL.position.y);

            // Dummies multiply their random X by 0.45, pulling them toward x = 0.
            float xRatioClamp = type == Type.Dummy ? 0.45f : 1;
            transform.position = new Vector3(xSpawnArea.Rand * xRatioClamp, ySpawnArea.ByRatio(Depth.Ratio));
        }

        protected override void setScale()
        {
            if (anim) Depth = new Depth(currData.DepthLimits, anim);
            else Depth = new Depth(currData.DepthLimits, sprites);
            Depth.Level = Depth.Limits.ByRatio(1 - ScaleByDepth.Evaluate(Maths.Rand));

            scale = currData.ScaleLimits.ByRatio(1 - Depth.Ratio);
            transform.SetScale(scale);
        }
    }
}

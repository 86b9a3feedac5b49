/*
 * Pairs a named Spine bone of an SGAnimation with current and origin values for X, Y and rotation.
 * The Bone object is looked up by its id, so UpdateAnim can rebind the same bone name to another
 * animation.
 */
using Spine;

namespace TorsaRen
{
    public class BoneToTween
    {
        // Common Variable
        public SGAnimation anim;
        public Bone bone;
        public string boneId;
        public float X;
        public float XOrigin;
        public float Y;
        public float YOrigin;
        public float rotation;
        public float rotationOrigin;

        public BoneToTween(SGAnimation anim, string bone, float xOrigin = 0f, float yOrigin = 0f, float rotationOrigin = 0f)
        {
            this.anim = anim;
            boneId = bone;
            XOrigin = xOrigin;
            YOrigin = yOrigin;
            this.rotationOrigin = rotationOrigin;
            UpdateAnim(this.anim);
        }

        public void UpdateAnim(SGAnimation anim)
        {
            this.anim = anim;
            // Looked up again on each call, so bone belongs to whichever animation was passed
            // last.
            bone = this.anim.GetBone(boneId);
        }
    }
}

/*
 * Holds the aim pointer's sprite, which HeroDefense rotates to face its angle.
 */
using TorsaRen;
using UnityEngine;

namespace Hero
{
    public class DefensePointer : SGBehaviour
    {
        public SpriteRenderer Sprite;
    }
}

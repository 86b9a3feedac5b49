/*
 * Maps a float depth level to Unity sorting orders, either on one SGAnimation or on a set of
 * sprite renderers, and exposes its limits and a random value between them. Setting Level rewrites
 * the sorting at once, so higher levels draw behind lower ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorsaRen
{
    public class Depth
    {
        /// <summary>
        /// Per-renderer data; each entry's Order is added as an offset so the sprites keep their
        /// relative stacking.
        /// </summary>
        private Dictionary<SpriteRenderer, SpriteData> sprites;

        private SGAnimation anim;

        private float level;

        public Couple Limits { get; private set; }

        public float Level
        {
            get 
            {
                return level; 
            }
            set 
            {
                level = value;
                if (anim != null)
                {
                    // Level 5 gives 1000 - 50 = 950; level 2.34 gives 976.6, which rounds to 977.
                    anim.SortOrder = Mathf.RoundToInt(1000 - level * 10);
                }
                else
                {
                    foreach (var s in sprites.Keys)
                    {
                        s.sortingOrder = Mathf.RoundToInt(1000 - level * 10 + sprites[s].Order);
                    }
                }
            }
        }
        public float Max { get { return Limits.Max; } }
        public float Min { get { return Limits.Min; } }
        public float Rand { get { return UnityEngine.Random.Range(Limits.Min, Limits.Max); } }
        /// <summary>
        /// Level 3 with Max 10 gives 0.3.
        /// </summary>
        public float Ratio { get { return level / Limits.Max; } }

        public Depth(Couple limits, Dictionary<SpriteRenderer, SpriteData> sprites)
        {
            Limits = limits;
            this.sprites = sprites;
        }

        public Depth(Couple limits, SpriteRenderer sprite)
        {
            Limits = limits;
            sprites = new Dictionary<SpriteRenderer, SpriteData>();
            sprites.Add(sprite, new SpriteData(sprite.color, sprite.sortingOrder));
        }

        public Depth(Couple limits, SGAnimation anim)
        {
            Limits = limits;
            this.anim = anim;
        }
    }
}

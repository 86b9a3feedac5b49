/*
 * Scrolls a sprite horizontally at a random speed, picked once from the speed range. It starts at
 * a random x inside the main camera's view and wraps around when it leaves the screen.
 */
using UnityEngine;

namespace TorsaRen{
    public class SpriteLooper : SGBehaviour {

        [SerializeField]
        bool loopingTexture = false;

        [SerializeField]
        Couple speed;
        float spd = 0;

        // does sprite loop a texture or move sprite outside the screen?
        float loopOffset;

        // is move outside the screen, how long is the sprite?
        float spriteWidth;


        protected override void Start() {

            spd = Random.Range(speed.Min, speed.Max);

            if (loopingTexture) loopOffset = transform.position.x;
            else spriteWidth = GetComponent<SpriteRenderer>().bounds.extents.x;

            transform.SetX(Random.Range(SGExtCameraOrtho.Left(Camera.main), SGExtCameraOrtho.Right(Camera.main)));

        }



        void Update() {

            transform.AddX((spd) * SGTime.SmoothScaled);

            // In texture-loop mode, the sprite jumps to its starting x when it leaves on the left,
            // or to the negative of that x when it leaves on the right.
            if (loopingTexture) {
                if (spd < 0) {
                    if (transform.position.x < SGExtCameraOrtho.Left(Camera.main))
                        transform.SetX(loopOffset);
                } else {
                    if (transform.position.x > SGExtCameraOrtho.Right(Camera.main))
                        transform.SetX(-loopOffset);
                }

            }else{

                if (spd < 0) {
                    // Otherwise, the half-width margin lets the sprite fully leave before it
                    // reappears just off the opposite edge. With edges at ±5 and a half-width of
                    // 1, it jumps from below -6 to 6.
                    if (transform.position.x < SGExtCameraOrtho.Left(Camera.main) - spriteWidth)
                        transform.SetX(SGExtCameraOrtho.Right(Camera.main) + spriteWidth);
                }
                else {
                    if (transform.position.x > SGExtCameraOrtho.Right(Camera.main) + spriteWidth)
                        transform.SetX(SGExtCameraOrtho.Left(Camera.main) - spriteWidth);
                }

            }

        }

    }

}

/*
 * Pans and zooms the view by moving this object's transform, while reading size and screen mapping
 * from Camera.main. Start measures the container and calls computeMinMax, which sets the allowed
 * range. Each Update reads mouse drag, the scroll wheel and the movement keys, then applies any
 * position queued by CenterOn, and finally clamps the transform into that range. A drag leaves a
 * speed that keeps the view gliding after release and decays in fixed time steps. Zooming calls
 * computeMinMax again, because a different orthographic size changes how much of the container is
 * visible.
 */
using UnityEngine;
using TorsaRen;

namespace TorsaRen
{
    public class CameraControler : SGBehaviour
    {
        /// <summary>
        /// When both the sprite and the collider are assigned, the sprite's bounds are used. The
        /// clamp range is symmetric about the origin, which is why the container has to sit at
        /// (0,0,0).
        /// </summary>
        [SerializeField, Tooltip("SpriteRenderer limiting the Camera movement by its bounds size. //!\\ MUST BE AT POSITION (0,0,0)")] SpriteRenderer containerSprite;
        [SerializeField, Tooltip("Collider  limiting the Camera movement by its bounds size. //!\\ MUST BE AT POSITION (0,0,0)")] Collider containerColl;
        /// <summary>
        /// The margin is subtracted from each half-range, so a positive value keeps the view that
        /// much further inside the container on every side.
        /// </summary>
        [SerializeField] float margin;
        /// <summary>
        /// When true, input is still processed while GlobalManager.GamePaused is set.
        /// </summary>
        [SerializeField] bool keepMovingDuringPause;


        //	MOUSE CONTROLS

        [Header("Mouse Controls")]
        [SerializeField] bool useMouse;
        [SerializeField] bool canZoom;
        [SerializeField, Range(1, 50)] float minZoom;
        [SerializeField, Range(1, 50)] float maxZoom;
        [SerializeField, Range(0, 10)] float zoomFactor;
        [SerializeField, Range(0f, 20f), Tooltip("Power factor applied to the speed when release")] float dragPowerFactor;
        /// <summary>
        /// The drag offset is divided by this value every held frame. Values above 1 therefore
        /// close only part of the gap between the press point and the cursor per frame.
        /// </summary>
        [SerializeField, Range(0.01f, 100f), Tooltip("Inertia delay of the drag movement following the Mouse")] float dragInertia;
        [SerializeField, Range(0f, 0.99f), Tooltip("Deceleration factor applied to drag speed")] float dragDecelerationFactor;
        [SerializeField] bool freezeAxisX;
        [SerializeField] bool freezeAxisY;

        float containerWidth;						// Size of our background image
        float containerHeight;						// Height of our background image

        /// <summary>
        /// Accumulates SGTime.SmoothScaled. Each time it passes dragDecelerationInterval, the
        /// leftover drag speed is multiplied by dragDecelerationFactor once and the counter resets.
        /// </summary>
        float dragDecelerationCnt = 0f;
        const float dragDecelerationInterval = 0.05f;

        float minX, maxX;							// Stores the min and max x positions
        float minY, maxY;							// Stores the min and max y positions

        /// <summary>
        /// Set by CenterOn and consumed by the next Update that gets past the tutorial, menu and
        /// pause checks.
        /// </summary>
        bool forceNextPos;
        Vector3 forcePos;

        /// <summary>
        /// Stored in world space at the moment of the press, not in pixels.
        /// </summary>
        Vector3 mouseOrigin;						// Position of mouse(pixel) pressed
        Vector2 dragSpeed;

        //	KEYS CONTROLS
        [Header("Keys Controls")]
        [SerializeField] KineticMove keyMove = new KineticMove();


        //  START

        protected override void Start()
        {
            // This only logs the error; execution continues into the size reads below.
            if (containerSprite == null && containerColl == null)
                Debug.LogError("CameraController containerSprite OR containerColl must be assigned in the Inspector.");

            containerWidth = containerSprite != null ? containerSprite.bounds.size.x : containerColl.bounds.size.x;
            containerHeight = containerSprite != null ? containerSprite.bounds.size.y : containerColl.bounds.size.y;

            computeMinMax();

            dragDecelerationCnt = 0;
        }

        /// <summary>
        /// The move is deferred to Update and keeps the current z. Because it is applied before the
        /// clamp, the view still ends inside the bounds.
        /// </summary>
        public void CenterOn(Vector3 pPos)
        {
            forcePos = pPos;
            forceNextPos = true;
        }


        //  COMPUTE MIN MAX

        void computeMinMax()
        {
            float camHeight = Camera.main.orthographicSize * 2;
            // For example, orthographicSize 5 gives camHeight 10, and on a 1920x1080 screen
            // camWidth is 10 * 1920 / 1080 ≈ 17.78.
            float camWidth = camHeight * Screen.width / Screen.height;

            // Continuing the example, a container 30 wide with margin 1 gives maxX = (30 - 17.78)
            // / 2 - 1 ≈ 5.11, so x ranges over [-5.11, 5.11].
            maxX = ((containerWidth - camWidth) / 2) - margin;
            minX = -maxX;

            maxY = ((containerHeight - camHeight) / 2) - margin;
            minY = -maxY;
        }


        //  UPDATE

        void Update()
        {
            // During the tutorial nothing runs, not even the clamp or a pending CenterOn.
            if (Tutorial.Running)
                return;

            if (!heroMenu.HeroMenu.Instance.gameObject.activeInHierarchy)
            {
                if (keepMovingDuringPause || !GlobalManager.GamePaused)
                {
                    if (useMouse)
                    {
                        // On a frozen axis the screen coordinate is pinned to 0, so that axis adds
                        // nothing to the cursor offset that drives the drag.
                        float mousePosX = freezeAxisX ? 0 : Input.mousePosition.x;
                        float mousePosY = freezeAxisY ? 0 : Input.mousePosition.y;

                        if (Input.GetMouseButtonDown(0))
                        {
                            mouseOrigin = new Vector3(mousePosX, mousePosY);
                            mouseOrigin = Camera.main.ScreenToWorldPoint(mouseOrigin);
                        }
                        else if (Input.GetMouseButton(0))
                        {
                            Vector3 mousPosOnDrag = new Vector2(mousePosX, mousePosY);
                            mousPosOnDrag = Camera.main.ScreenToWorldPoint(mousPosOnDrag);
                            // While the button is held, the view is moved against the cursor
                            // offset from the press point, which produces the grab-and-pull feel.
                            transform.position -= (mousPosOnDrag - mouseOrigin) / dragInertia;

                            // The latest frame's mouse delta, negated, is kept as the speed. After
                            // release it persists and carries the view on as inertia.
                            dragSpeed = new Vector2(freezeAxisX ? 0 : -Input.GetAxis("Mouse X"), freezeAxisY ? 0 : -Input.GetAxis("Mouse Y"));
                        }

                        // This also runs while the button is held, adding to the direct drag.
                        if (dragSpeed != Vector2.zero)
                        {
                            transform.Translate(dragSpeed * dragPowerFactor * SGTime.SmoothScaled, Space.Self);

                            dragDecelerationCnt += SGTime.SmoothScaled;
                            if (dragDecelerationCnt > dragDecelerationInterval)
                            {
                                dragDecelerationCnt = 0;
                                // With factor 0.9, a speed of (2, 0) becomes 1.8, then 1.62, and
                                // so on, once per 0.05 s of SGTime.SmoothScaled.
                                dragSpeed *= dragDecelerationFactor;

                                // The speed is zeroed once |x| + |y| falls below the same 0.05
                                // constant, which ends the glide.
                                if (Mathf.Abs(dragSpeed.x) + Mathf.Abs(dragSpeed.y) < dragDecelerationInterval)
                                {
                                    dragSpeed = Vector2.zero;
                                }
                            }

                        }

                        if (canZoom)
                        {
                            float scrollValue = Input.GetAxis("Mouse ScrollWheel") * zoomFactor;
                            float zoom = Camera.main.orthographicSize;
                            // Zooming only happens while the size can still move in the scroll's
                            // direction. A positive scroll grows orthographicSize, so it zooms
                            // out.
                            if ((scrollValue > 0 && zoom < maxZoom) || (scrollValue < 0 && zoom > minZoom))
                            {
                                zoomOrthoCameraTowards(Camera.main.ScreenToWorldPoint(Input.mousePosition), scrollValue);
                                // The bounds depend on orthographicSize, so they are recomputed
                                // after every zoom.
                                computeMinMax();
                            }
                        }
                    }

                    // Each direction accepts an arrow key or its letter: Q, D, Z and S, the AZERTY
                    // positions of WASD.
                    keyMove.Move(
                        Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.Q),
                        Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D),
                        Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.Z),
                        Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)
                    );


                    // This runs after drag and key input, so a CenterOn call overrides them for
                    // this frame.
                    if (forceNextPos)
                    {
                        transform.position = new Vector3(forcePos.x, forcePos.y, transform.position.z);
                        forceNextPos = false;
                    }

                    //Clamp camera position
                    Vector3 v3 = transform.position;
                    // Frozen axes are left unclamped.
                    if (!freezeAxisX)
                        v3.x = Mathf.Clamp(v3.x, minX, maxX);
                    if (!freezeAxisY)
                        v3.y = Mathf.Clamp(v3.y, minY, maxY);
                    transform.position = v3;
                }
            }
        }


        //  ZOOM TOWARDS

        void zoomOrthoCameraTowards(Vector3 pPoint, float pAmount)
        {
            //Delta is the proportional distance from the camera to the point.
            //Proportional meaning if you're half way to the point,
            //applying a delta of 1 will halve your orthosize.

            float delta = 1 / Camera.main.orthographicSize * -pAmount;
            // delta = -amount / size. With size 5 and amount 1, delta is -0.2: the view moves 20%
            // further from the point while the size grows to 6. A point at offset d then sits at
            // 1.2d / 6 = d / 5 of the view, the same screen fraction as before, so the zoom stays
            // anchored under the cursor.
            transform.position += (pPoint - transform.position) * delta;
            Camera.main.orthographicSize += pAmount;
            Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, minZoom, maxZoom);
        }
    }
}

/*
 * Polls the mouse each frame against a 2D collider and raises events for left and right press,
 * release and hold, plus enter and exit, each passing this GameObject. When Interactable is set
 * and returns false, polling stops entirely and mouseIn keeps its value, so no Exit fires while
 * blocked. Over is raised apart from this, by Unity's OnMouseOver message, and ignores
 * Interactable. The collider is found in Awake or replaced through SetCollider or
 * SetPolygonCollider.
 */
namespace TorsaRen.UI
{
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class MouseListener : SGBehaviour
    {
        /// <summary>
        /// Whether the pointer was over the collider last frame; turns Enter and Exit into one-shot
        /// events.
        /// </summary>
        private bool mouseIn;
        private Collider2D coll;

        public event OnMouseHandler Click;

        public event OnMouseHandler Enter;

        public event OnMouseHandler Exit;

        public event OnMouseHandler Held;

        public event OnMouseHandler Over;

        public event OnMouseHandler Release;

        public event OnMouseHandler RightClick;

        public event OnMouseHandler RightHeld;

        public event OnMouseHandler RightRelease;

        public CanInteractHandler Interactable { get; set; }

        protected override void Awake()
        {
            base.Awake();
            this.coll = base.gameObject.GetComponent<Collider2D>();
        }

        /// <summary>
        /// width and height are half extents: 1 and 0.5 give a rectangle 2 wide and 1 tall, centred
        /// on offSet.
        /// </summary>
        public void SetPolygonCollider(float width, float height, Vector2 offSet = new Vector2())
        {
            if (this.coll != null)
            {
                // Destroy is deferred to later in the frame, but coll is reassigned at once, so
                // only the new polygon is tested.
                UnityEngine.Object.Destroy(this.coll);
            }
            this.coll = base.gameObject.AddComponent<PolygonCollider2D>();
            ((PolygonCollider2D) this.coll).SetPath(0, new Vector2[] { new Vector2(width, height), new Vector2(-width, height), new Vector2(-width, -height), new Vector2(width, -height) });
            this.coll.offset = offSet;
        }

        public void SetCollider(Collider2D coll)
        {
            // Swaps the tested collider without destroying the old one.
            this.coll = coll;
        }

        private void OnMouseOver()
        {
            if (this.Over != null)
            {
                this.Over(base.gameObject);
            }
        }

        protected virtual void onClick()
        {
            if (this.Click != null)
            {
                this.Click(base.gameObject);
            }
        }

        protected virtual void onRelease()
        {
            if (this.Release != null)
            {
                this.Release(base.gameObject);
            }
        }

        protected virtual void onHeld()
        {
            if (this.Held != null)
            {
                this.Held(base.gameObject);
            }
        }

        protected virtual void onEnter()
        {
            if (this.Enter != null)
            {
                this.Enter(base.gameObject);
            }
        }

        protected virtual void onExit()
        {
            if (this.Exit != null)
            {
                this.Exit(base.gameObject);
            }
        }

        protected virtual void onRightClick()
        {
            if (this.RightClick != null)
            {
                this.RightClick(base.gameObject);
            }
        }

        protected virtual void onRightRelease()
        {
            if (this.RightRelease != null)
            {
                this.RightRelease(base.gameObject);
            }
        }

        protected virtual void onRightHeld()
        {
            if (this.RightHeld != null)
            {
                this.RightHeld(base.gameObject);
            }
        }

        private void Update()
        {
            if ((this.Interactable == null) || this.Interactable())
            {
                // A missing collider counts as the pointer being outside, so a pending Exit still
                // fires.
                if ((this.coll != null) && this.coll.OverlapPoint(Camera.main.MousePos()))
                {
                    // Presses and releases count only while over the collider: pressing outside
                    // then releasing inside raises Release alone, and releasing outside raises
                    // nothing.
                    if (Input.GetMouseButtonDown(0))
                    {
                        this.onClick();
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        this.onRelease();
                    }
                    // True on the press frame as well, so Held follows Click in the same frame.
                    if (Input.GetMouseButton(0))
                    {
                        this.onHeld();
                    }
                    if (Input.GetMouseButtonDown(1))
                    {
                        this.onRightClick();
                    }
                    if (Input.GetMouseButtonUp(1))
                    {
                        this.onRightRelease();
                    }
                    if (Input.GetMouseButton(1))
                    {
                        this.onRightHeld();
                    }
                    // Enter is checked after the buttons, so on the frame the pointer arrives a
                    // click fires before Enter.
                    if (!this.mouseIn)
                    {
                        this.mouseIn = true;
                        this.onEnter();
                    }
                }
                else if (this.mouseIn)
                {
                    this.mouseIn = false;
                    this.onExit();
                }
            }
        }

        /// <summary>
        /// Returning false pauses all polled events.
        /// </summary>
        public delegate bool CanInteractHandler();

        public delegate void OnMouseHandler(GameObject go);
    }
}

/*
 * Scrolls a 2D orthographic camera with mouse edge hovering, mouse drag or keys, and keeps it
 * inside limits. The limits come from a container sprite's bounds or from fixed Couple ranges.
 * Start computes the limits once and places the camera. FixedUpdate adds input into the shared
 * moveForce, then damps and caps it, and Update applies moveForce and clamps the position.
 * FreezeFor disables the component for a time through a DOTween delayed call, and OnDestroy kills
 * that call.
 */
using UnityEngine;
using DG.Tweening;

namespace TorsaRen
{
	public class  CameraScroller  :  SGBehaviour
	{
		
		/// <summary>
		/// Tween id given to FreezeFor's delayed calls, so OnDestroy can kill them by id.
		/// </summary>
		private const string DelayedCall = "CameraScrollerDelayedCall";
		
		#region Attributes
		/// <summary>
		/// computeMinMax builds limits that are symmetric around zero from this sprite's size, so
		/// they only match the sprite when it sits at the origin.
		/// </summary>
		[SerializeField] [Tooltip("SpriteRenderer limiting the Camera movement by its bounds size. //!\\ MUST BE AT POSITION (0,0,0)")]
		private SpriteRenderer container;
		
		/// <summary>
		/// These ranges are used as limits only when no container is set. cameraLimitX also gives
		/// the start x for the MinX, MaxX and Center modes.
		/// </summary>
		[SerializeField] private Couple cameraLimitX;
		[SerializeField] private Couple cameraLimitY;
		
		[SerializeField] private CameraPosInit cameraPosInit;
		
		[SerializeField] private bool keyControl;
		
		[SerializeField]
		private MouseControl mouseControl;
		
		/// <summary>
		/// Divides the drag offset: a value of 1 moves the camera the full world distance the
		/// pointer moved, and larger values move it less.
		/// </summary>
		[SerializeField] private float mouseInertia;
		/// <summary>
		/// Scales moveForce when Update applies it to the position.
		/// </summary>
		[SerializeField] [Range(0, 1)] private float moveSpeed;
		
		/// <summary>
		/// Multiplies moveForce every fixed step. With 0.9, a force of 2 falls to 1.8, and it keeps
		/// fading while there is no input.
		/// </summary>
		[SerializeField] [Range(0, 1)] private float decelerationCoef;
		
		/// <summary>
		/// Width of the screen-edge bands, in world units, that trigger MoveOnEdges scrolling.
		/// </summary>
		[SerializeField] private float marginX;
		[SerializeField] private float marginY;
		
		/// <summary>
		/// Cap applied to each axis of moveForce after damping.
		/// </summary>
		[SerializeField] private float maxSpeed;
		[SerializeField] private float keySpeed;
		
		[SerializeField] private bool moveHorizontally;
		[SerializeField] private bool moveVertically;
		
		/// <summary>
		/// Container size and clamp limits, filled once in Start and read by Update on every frame.
		/// </summary>
		float containerWidth;
		float containerHeight;
		float minX;
		float maxX;
		float minY;
		float maxY;
		
		/// <summary>
		/// Velocity that FixedUpdate builds up from input and Update applies; it carries over
		/// between frames.
		/// </summary>
		public Vector2 moveForce;
		#endregion
         
        
        /// <summary>
        /// World point under the pointer when the left button was pressed; DragAndDrop measures
        /// movement from it.
        /// </summary>
        private Vector3 mouseOrigin;
        
		#region Enum
		public enum MouseControl
		{
			Off,
			DragAndDrop,
			MoveOnEdges
		}
		
		public enum  CameraPosInit
		{
			AsInScene,
			MinX,
			MaxX,
			Center
		}
		#endregion

		#region Monobehaviour
		/// <summary>
		/// The container size is read first because computeMinMax needs it. In every mode except
		/// AsInScene, the start x is then taken from cameraLimitX.
		/// </summary>
		protected override void Start ()
		{
			//Set Camera width to Level prefab without it, border catch can't exist
			if (container != null)
			{
				containerWidth = container.bounds.size.x;
				containerHeight = container.bounds.size.y;
			}

			computeMinMax ();

			Vector3 match = transform.position;
			
			switch (cameraPosInit)
			{
				case CameraPosInit.AsInScene: break;
				case CameraPosInit.MinX: match.x = cameraLimitX.Min; break;
				case CameraPosInit.MaxX: match.x = cameraLimitX.Max; break;
				case CameraPosInit.Center: match.x = cameraLimitX.ByRatio(.5f); break;
			}

			// With a container set, this x can lie outside the container limits; the first Update
			// clamps it back.
			transform.position = match;
		}

		/// <summary>
		/// Each limit is half the leftover space between the container and the visible area, both
		/// centered on the origin. For example, a container 20 wide with orthographic size 5 on a
		/// 16:9 screen gives a view 10 high and about 17.78 wide, so maxX is about 1.11 and minX
		/// about -1.11.
		/// </summary>
		private void computeMinMax()
		{
			//Set camera max width
			var height = Camera.main.orthographicSize * 2f;
			var width = height * Screen.width / Screen.height;

			if (container != null)
			{
				maxX = (containerWidth - width)/2f;
				maxY = (containerHeight - height)/2f;
					
				minX = -maxX;
				minY = -maxY;
			}
			else
			{
				maxX = cameraLimitX.Max;
				maxY = cameraLimitY.Max;
					
				minX = cameraLimitX.Min;
				minY = cameraLimitY.Min;
			}
		}
        
        /// <summary>
        /// Disabling the component stops both Update and FixedUpdate, so the camera neither reads
        /// input nor moves until the delayed call re-enables it after duration seconds.
        /// </summary>
        public void FreezeFor(float duration)
        {
	        enabled = false;
	        var tween = DOVirtual.DelayedCall(duration, () => enabled = true);
	        tween.SetId(DelayedCall);
        }
        
        private void FixedUpdate()
        {
	        // While UI is shown or the game is paused, input is ignored here, and moveForce is
	        // neither added to nor damped.
	        if (UISettings.UIClearAndUnpaused ())
	        {
		        Vector2 mousePos2D = SGExtCameraOrtho.MousePos2D (Camera.main);

		        switch (mouseControl)
		        {
			        // Each edge adds how far the pointer sits inside that edge's margin band, with
			        // the sign pointing toward the edge. For example, a left edge at -8 with
			        // marginX 1 puts the band's inner line at -7, so a pointer at -7.5 adds -0.5
			        // to moveForce.x every fixed step.
			        case MouseControl.MoveOnEdges:

				        // Move on edges
				        if (mousePos2D.x < SGExtCameraOrtho.Left (Camera.main) + marginX)
					        moveForce.x += mousePos2D.x - (SGExtCameraOrtho.Left (Camera.main) + marginX);

				        if (mousePos2D.x > SGExtCameraOrtho.Right (Camera.main) - marginX)
					        moveForce.x += mousePos2D.x - (SGExtCameraOrtho.Right (Camera.main) - marginX);

				        if (mousePos2D.y < SGExtCameraOrtho.Bottom (Camera.main) + marginY)
					        moveForce.y += mousePos2D.y - (SGExtCameraOrtho.Bottom (Camera.main) + marginY);

				        if (mousePos2D.y > SGExtCameraOrtho.Top (Camera.main) - marginY)
					        moveForce.y += mousePos2D.y - (SGExtCameraOrtho.Top (Camera.main) - marginY);

				        break;

			        // Dragging moves the transform directly, bypassing moveForce and its damping
			        // and cap.
			        case MouseControl.DragAndDrop:
				        
				        // Drag & Drop
				        float mouseX = Input.mousePosition.x;
				        float mouseY = Input.mousePosition.y;

				        if (Input.GetMouseButtonDown (0))
				        {
					        mouseOrigin = new Vector3 (mouseX, mouseY);
					        mouseOrigin = Camera.main.ScreenToWorldPoint (mouseOrigin);
				        }
				        else if (Input.GetMouseButton (0))
				        {
					        Vector3 pos = new Vector2 (mouseX, mouseY);
					        pos = Camera.main.ScreenToWorldPoint (pos);

					        // Subtracting moves the camera against the pointer's world motion, so
					        // the view appears to be dragged along with the pointer.
					        transform.position -= (pos - mouseOrigin) / mouseInertia;
				        }

				        break;
		        }
		        
		        // Keyboard control
		        if (keyControl)
		        {
			        // Each held direction adds keySpeed per fixed step, before damping.
			        if (SGInput.GetHold ("Right"))
				        moveForce.x += keySpeed;
			        
			        if (SGInput.GetHold ("Left"))
				        moveForce.x -= keySpeed;
			        
			        if (SGInput.GetHold ("Up"))
				        moveForce.y += keySpeed;

			        if (SGInput.GetHold ("Down"))
				        moveForce.y -= keySpeed;
		        }

		        moveForce *= decelerationCoef;

		        // Disabled axes are forced to zero; enabled axes are capped to plus or minus
		        // maxSpeed.
		        moveForce = new Vector2
		        (
			        moveHorizontally ? Mathf.Clamp(moveForce.x, -maxSpeed, maxSpeed) : 0,
			        moveVertically ? Mathf.Clamp(moveForce.y, -maxSpeed, maxSpeed) : 0
		        );
	        }
        }
        
        /// <summary>
        /// Kills any pending re-enable call from FreezeFor so it does not run on a destroyed
        /// component.
        /// </summary>
        protected override void OnDestroy()
        {
	        base.OnDestroy();
	        DOTween.Kill(DelayedCall);
        }
        
        private void Update()
        {
	        // Presses are read here because FixedUpdate may not run on the frame of the press.
	        if (mouseControl == MouseControl.DragAndDrop && Input.GetMouseButtonDown (0) && UISettings.UIClearAndUnpaused ())
		        mouseOrigin = Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y));

	        // Movement is applied here every frame, scaled by moveSpeed and SGTime.SmoothScaled,
	        // even on frames where FixedUpdate skipped input.
	        transform.Translate (moveForce * moveSpeed * SGTime.SmoothScaled);

	        Vector3 clampPos = transform.position;

	        // Clamping after every move keeps all input paths, including drag, within the limits
	        // computed in Start.
	        clampPos.x = Mathf.Clamp(clampPos.x, minX, maxX);
	        clampPos.y = Mathf.Clamp(clampPos.y, minY, maxY);

	        transform.position = clampPos;
        }

        #endregion
    }
}

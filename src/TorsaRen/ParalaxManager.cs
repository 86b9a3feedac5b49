/*
 * Moves a set of layer objects around their origin positions to give a parallax effect, scaling
 * every offset by the layer's moveRatio and by margin. Layers come from the serialized array in
 * Awake or from AddLayers, and all end up in layersList. When trackingSpeed is nonzero, Update
 * eases each layer toward a target derived from the mouse position. ScrollAllToOrigin,
 * ScrollBackAndForth and Shake drive DOTween moves instead, each killing the layer transform's
 * tweens first. Update and these tweens write the same transform positions.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace TorsaRen
{
	public class ParalaxManager : SGBehaviour
	{
		[SerializeField] private bool freezeX;
		[SerializeField] private bool freezeY;
		[SerializeField] private float trackingSpeed;

		[SerializeField] private LayerData[] layers;

		[SerializeField] private float margin = 1.5f;

		private List<LayerData> layersList;

		[System.Serializable]
		public class LayerData
		{
			/// <summary>
			/// The Range attribute only limits the inspector field; AddLayers passes its ratio
			/// through unclamped. A negative ratio moves the layer the opposite way.
			/// </summary>
			[Range(-1.0f, 1.0f)]
			public float moveRatio;
			public SGBehaviour obj;

			public LayerData(float moveRatio, SGBehaviour obj)
			{
				this.moveRatio = moveRatio;
				this.obj = obj;
			}
		}

		public Transform Flip { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			
			// Awake keeps any list that AddLayers already created instead of replacing it.
			if( 	layersList == null)
				layersList = new List<LayerData>();
			Flip = gameObject.GetComponentNamed<Transform>("Flip", true);
			if (layers != null)
			{
				foreach (LayerData data in layers)
				{
					// Only layers from the serialized array go through this Display.Set call;
					// layers added by AddLayers do not.
					data.obj.Display.Set(null, default(Vector3), default(Vector3), -999.9f, true);
					layersList.Add(data);
				}
			}
		}

		public void AddLayers(float moveRatio, SGBehaviour obj)
		{
			if (layersList == null)
				layersList = new List<LayerData>();
			layersList.Add(new LayerData(moveRatio, obj));
		}

		/// <summary>
		/// Linear search by GameObject name that returns the first match, or null if no layer has
		/// that name.
		/// </summary>
		public LayerData GetLayer(string name)
		{
			foreach (LayerData l in layersList)
			{
				if (l.obj.name == name)
					return l;
			}
			return null;
		}
		
		private Tweener scrollToOrigin(LayerData layer, Vector2 offsetRatio, float duration, TweenCallback callback)
		{
			var layerObj = layer.obj;
			DOTween.Kill( layerObj.transform ); 
			// Example: origin x 2, moveRatio 0.5, offsetRatio.x 1 and margin 1.5 give a start x of
			// 2.75, from which the layer then tweens back to 2.
			float offsetX = layerObj.Display.PosOrigin.x + layer.moveRatio * offsetRatio.x * margin;
			float offsetY = layerObj.Display.PosOrigin.y + layer.moveRatio * offsetRatio.y * margin;
			layerObj.transform.position = new Vector3(offsetX, offsetY, layerObj.transform.position.z);

			// The callback is attached to each layer's tween, so ScrollAllToOrigin fires it once
			// per layer.
			return layerObj.transform.DOMove(layerObj.Display.PosOrigin, duration, false).OnComplete( callback );
		}
		
		public void ScrollAllToOrigin(Vector2 offsetRatio, float duration, Ease ease, TweenCallback callback = null)
		{
			foreach(LayerData layer in layersList)
				scrollToOrigin(layer, offsetRatio, duration, callback).SetEase(ease);
		}

		public void ScrollAllToOrigin(Vector2 offsetRatio, float duration, AnimationCurve ease, TweenCallback callback = null)
		{
			foreach(LayerData layer in layersList)
				scrollToOrigin(layer, offsetRatio, duration, callback).SetEase(ease);
		}

		public void ScrollBackAndForth(float offsetXRatio, float offsetYRatio, float durationX, float durationY = -1)
		{
			foreach(LayerData layer in layersList)
			{
				Transform t = layer.obj.transform;
				DOTween.Kill(t);
				float offsetX = layer.obj.Display.PosOrigin.x + layer.moveRatio * offsetXRatio * margin;
				float offsetY = layer.obj.Display.PosOrigin.y + layer.moveRatio * offsetYRatio * margin;

				Vector3 posA = new Vector3(offsetX, offsetY, t.position.z);
				// posB mirrors posA about the origin on both axes, so the layer oscillates
				// around its origin.
				Vector3 posB = new Vector3(2f * layer.obj.Display.PosOrigin.x - offsetX, 2f * layer.obj.Display.PosOrigin.y - offsetY, t.position.z);
				t.position = posA;

				// With the default -1, both axes share one DOMove. Any other value gives X and Y
				// separate loops with their own durations.
				if (durationY == -1f) {
					// SetLoops(-1, Yoyo) repeats forever between posA and posB, until another call
					// kills the transform's tweens.
					t.DOMove (posB, durationX, false).SetEase (Ease.InOutSine).SetLoops (-1, LoopType.Yoyo);;
				} else {
					t.DOMoveX (posB.x, durationX, false).SetEase (Ease.InOutSine).SetLoops (-1, LoopType.Yoyo);;
					t.DOMoveY (posB.y, durationY, false).SetEase (Ease.InOutSine).SetLoops (-1, LoopType.Yoyo);;
				}
			}
		}

		/// <summary>
		/// Shake the manager
		/// </summary>
		public void Shake(float x, float y, float duration, int vibrato = 10, float elasticity = 1f, bool timeScaleIndependent = false)
		{
			foreach(LayerData layer in layersList)
			{
				Transform t = layer.obj.transform;
				DOTween.Kill(t);
				layer.obj.Display.ResetPos(false);
				// The clamp to ±2 comes before the margin is applied. For example, x 5 with ratio
				// 0.6 gives 3, which is clamped to 2 and becomes 3 with margin 1.5.
				float xPos = Mathf.Clamp(x * layer.moveRatio, -2.0f, 2.0f);
				float yPos = Mathf.Clamp(y * layer.moveRatio, -2.0f, 2.0f);
				Vector2 amount = new Vector2(xPos, yPos) * margin;
				// When timeScaleIndependent is true, SetUpdate makes the punch ignore
				// Time.timeScale.
				t.DOPunchPosition(amount, duration, vibrato, elasticity).SetUpdate(timeScaleIndependent);
			}
		}

		private void Update()
		{
			// Tracking is skipped entirely when trackingSpeed is zero, the game is paused or the
			// application window is not focused.
			if (trackingSpeed == 0 || GlobalManager.GamePaused || !Application.isFocused)
			{
				return;
			}
			
			// The cursor's world position is divided by the camera extents and negated, so layers
			// with a positive moveRatio move against the cursor.
			float xPos = -Camera.main.ScreenToWorldPoint(Input.mousePosition).x / SGExtCameraOrtho.Extents(Camera.main).x;
			float yPos = -Camera.main.ScreenToWorldPoint(Input.mousePosition).y / SGExtCameraOrtho.Extents(Camera.main).y;

			for (int i = 0; i < layersList.Count; i++)
			{
				LayerData layer = layersList[i];
				var originObj  = layer.obj;
				Vector3 originPos = originObj.transform.position;

				Vector3 target = layer.obj.Display.PosOrigin
				                 + new Vector3(freezeX ? 0 : xPos, freezeY ? 0 : yPos)*margin*layer.moveRatio;
				
				// The step is proportional to the remaining distance, so layers approach quickly
				// and then slow down. For example, a gap of 2 with SmoothScaled 0.02 and speed 5
				// gives a step of 0.2. MoveTowards never overshoots the target.
				float distance = Vector3.Distance(target, originPos) * SGTime.SmoothScaled * this.trackingSpeed;
				layer.obj.transform.position = Vector3.MoveTowards(layer.obj.transform.position, target, distance);
			}
		}
	}
}

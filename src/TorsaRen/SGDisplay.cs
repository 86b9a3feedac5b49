/*
 * Wraps a Transform and remembers an origin pose so the object can be moved or animated and later
 * snapped back with Reset or the single Reset methods. The origin holds local position, anchored
 * position for a RectTransform, world position, scale and Z rotation. Set places the object,
 * optionally under a new parent, and by default records the result as the origin and raises
 * OnSetOrigin. SetPos, SetRotation and SetScale apply one value and by default overwrite only that
 * part of the origin. Until something records an origin, the origin values are zero, so Reset
 * moves the object to zero position and zero scale.
 */
using UnityEngine;

using DG.Tweening;

namespace TorsaRen {
	public class SGDisplay {
		public Transform Transform{ get; private set; }
		public RectTransform RectTransform{ get; private set; }

		public Vector3 PosOrigin { get; private set; }
		public float RotationZOrigin { get; private set; }
		public Vector3 WorldPosOrigin { get; private set; }
		public Vector2 AnchoredPosOrigin { get; private set; }
		public Vector3 ScaleOrigin { get; private set; }
		public bool HasBeenSet{ get; private set; }

		public delegate void OnSetOriginHandler();
		public event OnSetOriginHandler OnSetOrigin;

		public SGDisplay(Transform transform) {
			Transform = transform;
			// RectTransform stays null for a plain Transform, and the later checks on it rely on
			// Unity's bool conversion.
			if (transform is RectTransform) {
				RectTransform = (RectTransform)transform;
			}
		}

		public void Reset() {
			// ResetPos is called without anchored here, so Reset always restores localPosition.
			ResetPos ();
			ResetScale ();
			ResetRotation ();
		}

		public void ResetPos(bool anchored = false) {
			// Anchored mode applies only to a RectTransform; a plain Transform falls back to
			// localPosition.
			if (anchored && RectTransform) {
				RectTransform.anchoredPosition = AnchoredPosOrigin;
			} else {
				Transform.localPosition = PosOrigin;
			}
		}

		public void ResetRotation() {
			Transform.SetAngleZ (RotationZOrigin);
		}

		public void ResetScale() {
			Transform.localScale = ScaleOrigin;
		}

		/// <summary>
		/// Zero vectors and -999.9 mean keep the current value, so a zero position or zero scale
		/// cannot be requested through Set. Current local values are read before SetParent and
		/// written back afterwards, so Set(newParent) keeps the same local position, scale and
		/// rotation under the new parent.
		/// </summary>
		public void Set(Transform parent = null, Vector3 pos = new Vector3(), Vector3 scale = new Vector3(), float rotationZ = -999.9f, bool asOrigin = true) {
			scale = scale == new Vector3() ? Transform.localScale : scale;
			pos = pos == new Vector3() ? Transform.localPosition : pos;
			rotationZ = rotationZ == -999.9f ? Transform.localRotation.eulerAngles.z : rotationZ;

			if (parent != null)
				Transform.SetParent (parent);

			Transform.localPosition = pos;
			Transform.localScale = scale;
			Transform.SetAngleZ (rotationZ);
			if (asOrigin) {
				if (RectTransform) {
					// Read after the new local position is applied, so it matches the new
					// placement.
					AnchoredPosOrigin = RectTransform.anchoredPosition;
				}

				HasBeenSet = true;
				ScaleOrigin = scale;
				PosOrigin = pos;
				RotationZOrigin = rotationZ;
				// Taken after reparenting and positioning, so it is the final world position.
				WorldPosOrigin = Transform.position;

				if (OnSetOrigin != null)
					OnSetOrigin ();
			}
		}

		public void SetPos(Vector3 pos, bool setAsOrigin = true) {
			// For a RectTransform the vector goes to anchoredPosition and its z is dropped.
			// Otherwise it goes to localPosition.
			if (RectTransform) {
				RectTransform.anchoredPosition = pos;
			} else {
				Transform.localPosition = pos;
			}

			if (setAsOrigin) {
				// Both origins get the same vector, so for a RectTransform PosOrigin holds the
				// anchored value, not the local position.
				PosOrigin = AnchoredPosOrigin = pos;
			}
		}

		public void SetRotation(float rotationZ, bool setAsOrigin = true) {
			Transform.SetAngleZ (rotationZ);

			if (setAsOrigin) {
				RotationZOrigin = rotationZ; 
			}
		}

		public void SetScale(Vector3 scale, bool setAsOrigin = true) {
			Transform.localScale = scale;

			if (setAsOrigin) {
				ScaleOrigin = scale;
			}
		}

		public void SetScale(float scale, bool setAsOrigin = true) {
			Transform.localScale = Vector3.one * scale;

			if (setAsOrigin) {
				ScaleOrigin = Vector3.one * scale;
			}
		}

		public override string ToString ()
		{
			return "Pos origin = " + PosOrigin + ", ScaleOrigin = " + ScaleOrigin;
		}
	}
}

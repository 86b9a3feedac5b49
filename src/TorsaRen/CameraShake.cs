/*
 * Static helpers that shake Camera.main with DOTween. Each kind of shake tags its tween with its
 * own id and kills any earlier tween with that id before starting, so repeated calls restart the
 * shake rather than stack. Position and Rotation reset the camera first, and Scale tweens the
 * orthographic size through the size property.
 */
using DG.Tweening;
using UnityEngine;

namespace TorsaRen
{
	public static class CameraShake
	{
		public static readonly Vector3 DownRight = new Vector3(0.25f, -1f, 0);

		private const string TWEEN_POSITION = "ScreenShakePosition";
		private const string TWEEN_SCALE = "ScreenShakeScale";
		private const string TWEEN_ROTATION = "ScreenShakeRotation";

		private static float size
		{
			get { return Camera.main.orthographicSize; }
			set { Camera.main.orthographicSize = value; }
		}

		public static void Position(Vector3 punch, float duration, int vibrato, Vector3 defaultCamPos = default(Vector3))
		{
			// default(Vector3) is the zero vector, so passing (0,0,0) explicitly also falls back
			// to (0,0,-10).
			Camera.main.transform.position = defaultCamPos == default(Vector3) ? new Vector3(0, 0, -10) : defaultCamPos;
			DOTween.Kill(TWEEN_POSITION, false);
			Camera.main.transform.DOPunchPosition(punch, duration, vibrato).SetId(TWEEN_POSITION);
		}

		public static void Rotation(float z, float duration, int vibrato, float elasticty)
		{
			Camera.main.transform.rotation = Maths.Angle2D(0);
			DOTween.Kill(TWEEN_ROTATION, false);
			Camera.main.transform.DOPunchRotation(new Vector3(0, 0, z), duration, vibrato, elasticty).SetId(TWEEN_ROTATION);
		}

		public static void Scale(float from, float tp, float duration, Ease ease = Ease.Linear)
		{
			DOTween.Kill(TWEEN_SCALE, false);
			// Setting the size before the new tween starts means it begins from `from`, even if a
			// killed tween stopped partway.
			size = from;
			DOTween.To(() => size, x => size = x, tp, duration).SetEase(ease).SetId(TWEEN_SCALE);
		}
	}
}

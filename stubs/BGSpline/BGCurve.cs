// Replacement for BG Curve (BansheeGz.BGSpline): a curve is a polyline of points, and a cursor moves a distance along it.
using System.Collections.Generic;
using UnityEngine;

namespace BansheeGz.BGSpline.Curve {
	public class BGCurvePoint {
		public BGCurve Curve;
		public Vector3 PositionLocal;
		public BGCurvePoint(BGCurve curve, Vector3 position, bool useWorldCoordinates = false) {
			Curve = curve;
			PositionLocal = useWorldCoordinates ? curve.transform.InverseTransformPoint(position) : position;
		}
	}

	public class BGCurve : MonoBehaviour {
		public readonly List<BGCurvePoint> Points = new List<BGCurvePoint>();
		public int PointsCount { get { return Points.Count; } }
		public void AddPoint(BGCurvePoint point) { Points.Add(point); }

		/// <summary>Length of the polyline through the points, in local units.</summary>
		public float Length {
			get {
				float l = 0;
				for (int i = 1; i < Points.Count; i++) l += Vector3.Distance(Points[i - 1].PositionLocal, Points[i].PositionLocal);
				return l;
			}
		}

		/// <summary>The point at a distance along the polyline, in world space.</summary>
		public Vector3 PositionByDistance(float distance) {
			if (Points.Count == 0) return transform.position;
			Vector3 p = Points[0].PositionLocal;
			for (int i = 1; i < Points.Count; i++) {
				float seg = Vector3.Distance(Points[i - 1].PositionLocal, Points[i].PositionLocal);
				if (distance <= seg && seg > 0) { p = Vector3.Lerp(Points[i - 1].PositionLocal, Points[i].PositionLocal, distance / seg); break; }
				distance -= seg;
				p = Points[i].PositionLocal;
			}
			return transform.TransformPoint(p);
		}
	}
}

namespace BansheeGz.BGSpline.Components {
	using BansheeGz.BGSpline.Curve;

	/// <summary>A position on the curve of its GameObject, kept between 0 and the curve's length.</summary>
	public class BGCcCursor : MonoBehaviour {
		float distance;
		public BGCurve Curve { get { return GetComponent<BGCurve>(); } }
		float length { get { BGCurve c = Curve; return c != null ? c.Length : 0; } }

		public float Distance {
			get { return distance; }
			set { distance = Mathf.Clamp(value, 0, length); }
		}
		/// <summary>Distance as a fraction of the length (0 on a curve of no length).</summary>
		public float DistanceRatio {
			get { float l = length; return l > 0 ? distance / l : 0; }
			set { Distance = Mathf.Clamp01(value) * length; }
		}
		public Vector3 CalculatePosition() { BGCurve c = Curve; return c != null ? c.PositionByDistance(distance) : transform.position; }
	}

	/// <summary>Moves the cursor on its GameObject by Speed units per second; it stops at the end.</summary>
	public class BGCcCursorChangeLinear : MonoBehaviour {
		public float Speed = 5;
		public bool Stopped;

		void Update() {
			if (Stopped) return;
			BGCcCursor cursor = GetComponent<BGCcCursor>();
			if (cursor != null) cursor.Distance += Speed * Time.deltaTime;
		}
	}
}

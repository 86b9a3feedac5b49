using UnityEngine;

/// <summary>
/// AnimationCurve extensions. In the global namespace so every file sees them.
/// </summary>
public static class SGExtAnimationCurve
{
	/// <summary>
	/// Maps value from 0..valueMax through the curve onto atZero..atMax: the curve's output 0
	/// gives atZero and 1 gives atMax, unclamped. With a linear 0-1 curve, Get(5, 10, 30, 10)
	/// gives 20. A non-empty logId logs the result; offset is added to it.
	/// </summary>
	public static float Get(this AnimationCurve curve, float value, float valueMax, float atMax, float atZero, string logId = "", float offset = 0f)
	{
		float res = atZero + (atMax - atZero) * curve.Evaluate(value / valueMax) + offset;
		if (logId != string.Empty) Debug.Log(logId + " = " + res);
		return res;
	}
}

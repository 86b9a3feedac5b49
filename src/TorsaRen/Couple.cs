/*
 * Holds a float range that Unity can serialize, with queries plus in-place scaling and swapping;
 * nothing keeps min below max, so Difference can go negative while Distance cannot.
 */
using UnityEngine;

namespace TorsaRen
{
	[System.Serializable]
	public struct Couple
	{
		[SerializeField] float min, max;

		public Couple(float min, float max)
		{
			this.min = min;
			this.max = max;
		}

		#region Const

		public float Min { get { return min; }}
		public float Max { get { return max; }}
		public float Difference { get { return max - min; }}
		public float Distance { get { return Mathf.Abs(max - min); }}
		public bool IsZero { get { return min == 0f && max == 0f; }}

		public float Middle { get { return (min + max) / 2f; }}
		public float Rand { get { return Random.Range(min, max); }}

        public float Sum { get { return min + max; } }

		#endregion

		public float Clamp(float value) { return Mathf.Clamp(value, min, max);}
		/// <summary>
		/// The int is clamped as a float and rounded back, so range 0 to 2.4 turns 5 into 2.
		/// </summary>
		public int Clamp(int value) { return Mathf.RoundToInt(Mathf.Clamp((float)value, min, max));}
		public float ByRatio(float ratio, bool clampRatio = true)
		{
            // With range 10 to 20, ratio 0.25 gives 12.5; unclamped, ratio 1.5 gives 25.
            if (clampRatio) ratio = Mathf.Clamp(ratio, 0f, 1f);
			return (min + Difference * ratio);
		}
		/// <summary>
		/// Both ends count, and if min exceeds max no value is included.
		/// </summary>
		public bool Include(float value) { return value >= min && value <= max;}

        public void Multiply(float value)
        {
            min *= value;
            max *= value;
        }

        public void Swap()
        {
            float tmp = min;
            min = max;
            max = tmp;
        }

		public override string ToString() { return "(" + min + ";" + max + ")"; }
	}
}

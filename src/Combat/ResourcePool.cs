using TorsaRen.UI;
using UnityEngine;

namespace Combat
{
	/// <summary>
	/// A fighter's health: Curr stays between 0 and Max, and the bound bar follows every change.
	/// </summary>
	public class ResourcePool
	{
		private float curr;
		private Bar bar;

		public float Max { get; private set; }
		public float Ratio { get { return Max > 0 ? curr / Max : 0; } }

		public float Curr
		{
			get { return curr; }
			set
			{
				curr = Mathf.Clamp(value, 0, Max);
				if (bar != null)
				{
					bar.Set(curr, Max);
				}
			}
		}

		/// <summary>
		/// Sets the maximum and fills the pool to it.
		/// </summary>
		public void Set(float max)
		{
			Max = max;
			Curr = max;
		}

		public void Increase(float value) { Curr += value; }
		public void Decrease(float value) { Curr -= value; }

		public void SetBar(Bar bar)
		{
			this.bar = bar;
			Curr = curr;
		}
	}
}

using System;
using UnityEngine;

namespace Combat
{
	/// <summary>
	/// Screen and target feedback for one HitPower level.
	/// </summary>
	[Serializable]
	public class HitFXData
	{
		public FlashColorDataStru screenColorFlash;
		public FlashColorDataStru targetColorFlash;
		public ScreenShakeData backgroundParalax;
		public ScreenShakeData cameraRotation;
	}

	[Serializable]
	public struct ScreenShakeData
	{
		public float value;
		public float duration;
		public int vibrato;
		public float elasticity;
	}

	/// <summary>
	/// A colour pulse; the colour's alpha is the pulse strength.
	/// </summary>
	[Serializable]
	public struct FlashColorDataStru
	{
		public Color color;
		public float duration;

		public FlashColorDataStru(Color color, float duration)
		{
			this.color = color;
			this.duration = duration;
		}
	}
}

/*
 * Data-only wave slot holding images and an object assigned in the inspector.
 */
using TorsaRen;
using UnityEngine;
using UnityEngine.UI;

namespace Combat
{
	public class WaveSlot : SGBehaviour
	{
		public Image Frame;

		public Image Curr;

		public GameObject Full;
	}
}

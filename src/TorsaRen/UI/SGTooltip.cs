/*
 * Shared tooltip whose Message reads and writes the element's Text.
 */
using UnityEngine;
namespace TorsaRen.UI
{
	public class SGTooltip : SGUIElement
	{
		[SerializeField]
		private Vector3 offset;
		[SerializeField]
		private Vector3 free;
		private float marginX = 2f;
		private float marginY = 1.2f;
		public string Message
		{
			get
			{
				return this.Text.text;
			}
			set
			{
				this.Text.text = value;
			}
		}
		/// <summary>
		/// Starts hidden through Hide while its GameObject is set active.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			this.Hide();
			base.gameObject.SetActive(true);
		}
	}
}

/*
 * Target marker that plays its assigned pulse and select particles on Show and stops them on Hide.
 */
using TorsaRen;
using UnityEngine;

namespace Combat
{
	public class TargetSelect : SGBehaviour
	{
		[SerializeField]
		private ParticleSystem pulse;

		[SerializeField]
		private ParticleSystem select;

		protected override void Awake()
		{
			base.Awake();
			Hide();
		}

		public void Show()
		{
			gameObject.SetActive(true);

			if(pulse)
				pulse.Play();

			if(select)
				select.Play();
		}

		public void Hide(bool hard = false)
		{
			// Only a hard hide deactivates the object; the plain Hide in Awake only stops the
			// particles.
			if (hard)
			{
				gameObject.SetActive(false);
			}

			if(pulse)
				pulse.Stop();

			if(select)
				select.Stop();

		}
	}
}


using TorsaRen.UI;
using TorsaRen;
using System;
using UnityEngine;

namespace Museum
{
	public class MushyView : SGBehaviour
	{
		public static class AnimId
		{
			public const string Feed = "feed";
			public const string Hide = "hide";
			public const string Idle = "idle";
			public const string IdleHidden = "idleHidden";
			public const string Rise = "rise";
		}

		public SGAnimation Anim { get; private set; }

		[SerializeField] private Collider2D colliderOff = null, colliderOn = null;

		public SGButtonLite Button { get; private set; }
		public event Action PopReward;

		protected override void Awake()
		{
			base.Awake();
			Button = GetComponent<SGButtonLite>();
			Button.Interactable = canInteract;
			Button.MouseCollider = colliderOff;
		}

		protected override void Start()
		{
			base.Start();

			Anim = GetComponentInChildren<SGAnimation>();
			Anim.SortOrderOrigin = 1000;	//Draw in front of shadow
			Anim.SetFromComponent();
			Anim.SetMixGroup(0f, AnimId.Feed, AnimId.Hide, AnimId.Idle, AnimId.IdleHidden, AnimId.Rise);
			Anim.AddMultipleCutRestriction(.9f, AnimId.Feed, AnimId.Rise, AnimId.Hide);
			Anim.AddEventAction("Eat", eat);
			Anim.AddEventAction("Pop", pop);
			idleHidden();
		}

		private bool canInteract()
		{
			return UISettings.UIClearAndUnpaused() && !BookOpen.IsOpen;
		}

		private void checkPose()
		{
			if(Button.MouseCollider == colliderOff)
			{
				Hide();
			}
			else
			{
				idle();
			}
		}

		private void eat()
		{
			Particles.Play(ParticleId.MushyEat, Anim.BonePointPos);
		}

		public void Feed()
		{
			Sfx.Play(SfxId.MushyEat, 1f, null, .12f);
			Sfx.Play(SfxId.Swing, .2f);
			Anim.Play(AnimId.Feed, false, checkPose, 1f, true);
		}

		public void Hide()
		{
			Button.MouseCollider = colliderOff;
			if(Anim.CanBeCut)
			{
				Anim.Play(AnimId.Hide, false, idleHidden);
			}
		}

		private void idle()
		{
			Anim.Play(AnimId.Idle);
		}

		private void idleHidden()
		{
			Anim.Play(AnimId.IdleHidden);
		}
	
		private void pop()
		{
			PopReward?.Invoke();
		}

		public void Rise()
		{
			if(Anim.CanBeCut)
			{
				Sfx.Play("MushyRise", 1f);
				Button.MouseCollider = colliderOn;
				Anim.Play(AnimId.Rise, false, checkPose);
			}
		}
	}
}

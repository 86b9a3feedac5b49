/*
 * Tavern card for hiring one mercenary, adding to ButtonBuy a Spine avatar, name, relation title
 * and hire status. Set must run before Start, because Start uses the anim, skin and priceValue
 * that Set stores; MainTavern calls Set in its Awake. The avatar stays frozen on its idle fight
 * pose: Enter plays it at half speed when the merc can be hired, and Exit freezes it again and
 * tweens the track time to the nearest whole value. UpdateView stores the hireable flag in
 * Prerequisit and shows whether the merc is under contract, resting or free.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using I2.Loc;
using Merc;
using TorsaRen;
using TorsaRen.UI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using AnimationSpine;

namespace Town
{
	public class ButtonHireMerc : ButtonBuy
	{
		public NpcId Id { get; private set; }


		public SGButton Help { get; private set; }


		/// <summary>
		/// Joined with Id into a per-card tween id, so one card's rewind tween can be killed
		/// without touching the others.
		/// </summary>
		public const string MercAnimTween = "MercAnimBackId";

		
		private Image priceFrame;

		private Localize nameText;
		private Localize relation;
		private Localize status;
		private Text statusDuration;

		private SGAnimation anim;
		private SkeletonGraphic skeletonGraphic;


		private MercStateStru state;
		private float priceValue;
		private SoulSkin skin;


		protected override void Start()
		{
			base.Start();
			var idleFightName = AnimHelper.TrySuffix(anim, "idleFight", skin.CurrMeleePart);
			anim.SetMixAllTo(0f, idleFightName);
			anim.Play(idleFightName);
			// A time scale of 0 holds the pose until Enter speeds it up.
			skeletonGraphic.timeScale = 0f;

			skin.Apply(anim, false);
			skin.ShowMainWeapons(anim);

			MoneyBox.SetForCard(Rect);

			// Uses the price given to Set; MainTavern's onMercChange may overwrite it afterwards.
			Price = priceValue;
			UpdateView(Prerequisit);
		}

		protected override void onBuySuccess()
		{
			base.onBuySuccess();
			Sfx.Play("UnlockMajor");
		}

		protected override void Enter()
		{
			base.Enter();
			if (Prerequisit)
			{
				// Kills the rewind tween from Exit so it stops rewriting TrackTime while the
				// animation plays.
				DOTween.Kill(MercAnimTween + Id);
				skeletonGraphic.timeScale = 0.5f;
			}
		}

		protected override void Exit()
		{
			base.Exit();
			skeletonGraphic.timeScale = 0f;


			DOTween.Kill(MercAnimTween + Id);

			var animState = skeletonGraphic.AnimationState;
			// Reads track 0 directly, so an animation must already be playing on it (Start plays
			// one).
			var currTrack = animState.Tracks.Items[0];
			// Rounds to the nearest whole track time, for example 2.6 to 3 or 2.4 to 2. The tween
			// below eases there over 0.5 s while playback stays frozen.
			var trackDest = Mathf.RoundToInt(currTrack.TrackTime);
			
			DOTween.To(() => currTrack.TrackTime, i => currTrack.TrackTime = i, trackDest, 0.5f).SetEase(Ease.OutQuad).SetId(MercAnimTween + Id);
		}

		public void Set(NpcId id, SoulSkin skin, MercStateStru state, float priceValue)
		{
			Id = id;
			this.skin = skin;
			this.state = state;
			this.priceValue = priceValue;


			// Children are looked up here rather than in Awake, so they exist before Start and
			// UpdateView use them.
			nameText = gameObject.GetComponentNamed<Localize>("Name");
			relation = gameObject.GetComponentNamed<Localize>("Title");
			status = gameObject.GetComponentNamed<Localize>("Status");
			statusDuration = gameObject.GetComponentNamed<Text>("StatusDuration");
			Help = gameObject.GetComponentNamed<SGButton>("Help");


			nameText.SetTerm(NpcHelper.GetNameTerm(id));
			// The relation level comes from the number of finished contracts and is appended to
			// the term key.
			var relLvl = MercHelper.RelationLevel(state.NbContractDone);
			relation.SetTerm("Town/Tavern/MercRelation" + relLvl);


			anim = gameObject.GetComponentInChildren<SGAnimation>(true);
			skeletonGraphic = gameObject.GetComponentInChildren<SkeletonGraphic>(true);

			skeletonGraphic.gameObject.SetActive(true);
			anim.SetFromComponent("MercAvatar", "UI top", skeletonGraphic.gameObject, skeletonGraphic.transform);
		}

		public void UpdateView(bool mightBeHired)
		{
			Prerequisit = mightBeHired;


			// state is null until Set runs; in that case only the flag is stored.
			if (state == null) return;

			MoneyBox.gameObject.SetActive(Price > 0f);

			status.gameObject.SetActive(true);

			// An active contract takes precedence over rest. The avatar is hidden in both cases
			// and shown only when the merc is free.
			if (state.ContractCnt > 0)
			{
				status.SetTerm("Town/Tavern/Hired");
				statusDuration.text = state.ContractCnt + " " + ScriptLocalization.Town_Tavern.CombatLeft;
				skeletonGraphic.enabled = false;
			}
			else if (state.RestCnt > 0)
			{
				status.SetTerm("Town/Tavern/Resting");
				skeletonGraphic.enabled = false;
				statusDuration.text = Maths.RoundUpDecimal(0, state.RestCnt) + " " + ScriptLocalization.Town_Tavern.RestLeft;
			}
			else
			{
				skeletonGraphic.enabled = true;
				status.gameObject.SetActive(false);
				statusDuration.text = null;
			}


			// The avatar is greyed out whenever the merc cannot be hired, even if it is hidden.
			skeletonGraphic.color = mightBeHired ? Color.white : SGColors.GreyDark;
		}
	}


	 
}

/*
 * An enemy that is hidden until Spawn. Each Spawn call moves it to a random spot where it rises
 * while playing the dodge animation. Hits count only during that animation, and its last point of
 * hp raises OnGetScored and fades it out.
 */
using System;
using DG.Tweening;
using TorsaRen;
using UnityEngine;

//Sub-namespace's file : TrainingMagic.cs
namespace Training
{
    /// <summary> An ennemy in the training magic </summary>
    public class TrainerMagic : Trainer
    {
        public event Action OnGetScored;

        #region Privates

        int hp = 0;

        CapsuleCollider2D coll;

        protected override void Start()
        {
            base.Start();

            // The tag and the trigger capsule let the SoulceryBall's trigger call GetHit.
            gameObject.tag = "TrainerMagic";

            coll = gameObject.AddComponent<CapsuleCollider2D>();
            coll.offset = new Vector2(-0.4f, 5f);
            coll.size = new Vector2(2.4f, 4.4f);

            coll.isTrigger = true;

            gameObject.SetActive(false);
        }

		void despawn() {
			Anim.Fade(1, 0, 0.5f, Ease.Linear, () => {
				gameObject.SetActive(false);
			});
		}

		void dodge(){

			// Kills any rise still running before it teleports, so tweens do not stack.
			DOTween.Kill(transform);
			transform.position = SGExtCameraOrtho.RandomPos(Camera.main, 2f, 3f) + Vector2.down * 3;

			Anim.Fade(0,1,0.2f, Ease.Unset);
			Anim.Play("dodge", loop: true);
			Anim.FlipX = transform.position.x > 0;

			transform.DOMoveY(3f, 2f).SetRelative().SetEase(Ease.OutExpo);
		}

        #endregion Privates

		public void GetHit() {

			if(Anim.IsPlaying("dodge")){
                // With Spawn(2), the first hit leaves 1 and dodges again, and the second hit
                // reaches 0 and scores.
                hp--;
				if(hp == 0) {
					Anim.Play("getHitAir", onEnd : despawn);
                    OnGetScored?.Invoke();
				}else{
					dodge();
				}
			}
		}

		public void Miss() {

		}

		public void Spawn(int hp) {
            this.hp = hp;
			gameObject.SetActive(true);
			dodge();
		}
    }
}

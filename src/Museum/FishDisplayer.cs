/*
 * Runs one decorative fish that stays idle until Set configures it and enables Update. Set gives
 * the fish a half-strength first push and schedules move. Each move schedules the next through a
 * DOTween delayed call tagged with a fixed id, so the fish keeps swimming until OnDestroy kills
 * the calls with that id. Each frame, Update wraps the fish around the screen edges and sometimes
 * starts a bubble stream for large fish.
 */
using TorsaRen;
using TorsaRen.Animation;
using UnityEngine;
using TorsaRen.UI;
using DG.Tweening;

namespace Museum
{
	public class FishDisplayer : SGBehaviour
	{
		private const string TweenDelayedCall = "FishDisplayerTweenDelayedCall";

		Fishing.CatchId id;
		private SGAnimation anim;
		int cnt;
		int idleDelay;
		FishAIDataStru data;
		float scaleOrigin;

		private Rigidbody2D rigid;
		private ParticleSystem bubbleStream;
		private ParticleSystem bubbleBurst;

		int direction;

		public void Set(Fishing.CatchId id, FishAIDataStru data)
		{
			this.id = id;
			this.data = data;
			enabled = true;

			anim = GetComponent<SGAnimation>();
			rigid = GetComponent<Rigidbody2D>();

			// Fish marked oneWay pick a random horizontal sign once and keep it, so every later
			// impulse pushes them the same way. Other fish always use +1.
			direction = this.data.oneWay ? Maths.RandSign : 1;

			// Larger fish get less drag: a size of 2 halves the prefab's drag, so they glide
			// further after each impulse.
			rigid.drag /= this.data.size;

			bubbleStream = SGExtGameObject.GetComponentNamed<ParticleSystem>(gameObject, "BubbleStream");
			bubbleBurst = SGExtGameObject.GetComponentNamed<ParticleSystem>(gameObject, "BubbleBurst");
			bubbleStream.Stop();
			bubbleBurst.Stop();
			bubbleStream.transform.localScale = Vector3.one * this.data.size * 0.75f;
		
			anim.SetFromResources(
				"Fish " + this.id, "agent top",
				"Animation/Fish/" + this.id + "/" + this.id + "_SkeletonData",
				transform
			);
			anim.transform.localRotation = Maths.Angle2D(0);
			anim.FillAllSlots(new Color(0.12f, 0.25f, 0.35f), 0.3f);
		
			transform.SetScale(0.42f);
			// The mesh bounds are read after the 0.42 scale is set. Update multiplies them by 0.42
			// again to get the wrap margins.
			meshSize = anim.MeshBounds.size;
		
			scaleOrigin = transform.localScale.x;
			idle();
			rigid.AddForce(new Vector2(this.data.speedX.Rand * direction * 0.5f, this.data.speedY.Rand * 0.5f), ForceMode2D.Impulse);
			// The first delay is half the later range: a size 1 fish waits 0.5 to 2.5 s here, then
			// 1 to 5 s between later moves.
			float dt = UnityEngine.Random.Range(1f * this.data.size * 0.5f, 5f * this.data.size * 0.5f);
			DOVirtual.DelayedCall(dt, move, false).SetId(TweenDelayedCall);
			// Facing is flipped to match the sign of the horizontal speed, using the scale saved
			// before the flip.
			transform.SetScaleX(-scaleOrigin * Maths.GetSign(rigid.velocity.x));
		}

		private void idle()
		{
			anim.Play("idle", loop: true);
		}

		private void move()
		{
			// Stops the scale and rotation tweens left from the last move, so the new ones don't
			// fight them.
			DOTween.Kill(transform);
			anim.Play("swim", onEnd: idle);
			float x = data.speedX.Rand;
			float y = data.speedY.Rand;
			// Velocity is zeroed so the impulse sets a fresh speed instead of adding to what is
			// left.
			rigid.velocity = Vector2.zero;
			rigid.AddForce(new Vector2(x * direction, y), ForceMode2D.Impulse);

			float scaleX = -scaleOrigin * Maths.GetSign(rigid.velocity.x);
			transform.DOScaleX(scaleX, 0.3f).SetEase(Ease.OutBack);

			if (data.lookAtAngle)
			{
				// Adds 180 degrees when the sprite is not mirrored, so the head points along the
				// velocity either way.
				float angle = Maths.GetAngleFromVector(rigid.velocity) + (scaleX < 0 ? 0 : 180);
				DOTween.Sequence()
						.Append(
							transform.DORotate(new Vector3(0, 0, angle), 1).SetEase(Ease.OutBack)
						)
						.Append(
							transform.DORotate(new Vector3(0, 0, 0), 3)
						);
			}

			bubbleBurst.Play();
			// The burst scale averages how close each axis speed is to its maximum. For example, x
			// at half its max and y at its max give 0.75.
			float scale = (x / data.speedX.Max + y / data.speedY.Max) / 2f;
			bubbleBurst.transform.localScale = Vector3.one * data.size * scale;

			// Rescheduling itself is what keeps the fish swimming.
			float dt = UnityEngine.Random.Range(1f * data.size, 5f * data.size);
			DOVirtual.DelayedCall(dt, move, false).SetId(TweenDelayedCall);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			DOTween.Kill(TweenDelayedCall);
		}

		private Tweener tweenRotate;

		protected override void Awake()
		{
			base.Awake();
			// Update stays off until Set supplies data and components, which Update reads.
			enabled = false;
		}

		Vector3 meshSize;

		private void Update()
		{
			SGUtils.LoopInScreen(transform, meshSize.x * 0.42f, meshSize.y * 0.42f);

			// Only fish larger than size 2 can start the stream, each with about a 0.5% chance per
			// frame.
			if (data.size > 2 && Maths.Rand > 0.995f)
			{
				bubbleStream.Play();
			}
		}
	}
}

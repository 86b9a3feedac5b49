/*
 * Moves the bow toward a point offset from the mouse each frame and runs a load-then-release shot
 * cycle through the animation. A press plays "load". Once load passes 80%, or ends in "idle3D",
 * allowShoot arms the shot. Releasing the button, or the button already being up while the shot is
 * armed, draws one arrow from the pool and plays "shoot", which returns to "idle".
 */
using TorsaRen;
using Training;
using UnityEngine;
using Zenject;

namespace Hero
{
	public class HeroBow : SGBehaviour
	{
		[SerializeField]
		private float dragPower = 1f; // the prefab holds it: the gap to the aim closed at its own length per second here

		private bool canShoot;
		private bool mustAutoShoot;

		private Vector3 offsetFromMouse = new Vector3(-3.1f, -3.1f);

		public SGBehaviour ArrowContainer
		{
			set
			{
				arrowContainer = value;
				// The pool is handed the factory and container here, so Init must have run before
				// this setter is used.
				ArrowPool.Set(arrowFactory, arrowContainer.gameObject);
			}
		}

		private SGBehaviour arrowContainer;

		public Pool<Arrow> ArrowPool { get; set; }

		private Arrow.Factory arrowFactory;

		private SGAnimation anim;

		[Inject]
		private void Init(SGAnimation anim, Pool<Arrow> arrowPool, Arrow.Factory arrowFact)
		{
			ArrowPool = arrowPool;
			arrowFactory = arrowFact;

			this.anim = anim;

			Display.Set(transform);
		}

		protected override void Start()
		{
			anim.SetFromComponent(name, "hero top", gameObject, transform);

			anim.SetMix(0.04f, "shoot", "idle");
			anim.SetMix(0.28f, "load", "idle3D");

			anim.SetMix(0f, "load", "shoot");
			anim.SetMix(0f, "idle3D", "shoot");

			anim.AddCutRestriction("load", 1f);
			anim.AddCutRestriction("shoot", 1f);

			idle();
		}

		private void allowShoot()
		{
			canShoot = true;
			mustAutoShoot = true;
		}

		private void completeLoading()
		{
			anim.Play("idle3D");
			allowShoot();
		}

		private void idle()
		{
			anim.Play("idle");
		}

		public void stop()
		{
			ArrowPool.Clear();
		}

		private void Update()
		{
			Cursor.visible = GlobalManager.GamePaused;

			if (!GlobalManager.GamePaused)
			{
				Vector3 mousePos = Camera.main.MousePos();

				Vector3 target = new Vector3(mousePos.x, mousePos.y) + offsetFromMouse;
				// The step grows with the remaining distance, so the bow slows as it nears the
				// target: distance 2, SmoothScaled 0.02 and dragPower 1 give a step of 0.04.
				float v = Vector3.Distance(target, transform.position) * SGTime.SmoothScaled * dragPower;

				transform.position = Vector3.MoveTowards(transform.position, target, v);

				// A press is ignored while the bow is already loading or held drawn, so the load
				// is not restarted.
				if (Input.GetMouseButtonDown(0) && !anim.IsPlaying("load") && !anim.IsPlaying("idle3D"))
				{
					anim.Play("load", false, completeLoading);
					anim.SetAlphaSlots(1f, "Hand1", "Arrow");

					Sfx.Play("ArrowDraw");
					Sfx.Play("BowDraw");
				}

				if (anim.IsPlaying("idle3D"))
				{
					float offset = 4f;
					// Maps x in [-4, 4] onto [0, 1] to scrub the held pose by horizontal position,
					// so x = 2 gives (2 + 4) / 8 = 0.75.
					float ratio = (Mathf.Clamp(transform.position.x, -offset, offset) + offset) / (offset * 2);
					ratio = Mathf.Clamp(ratio, 0, 0.99f);

					anim.GoToRatio(ratio, false);
				}

				if (anim.IsPlaying("load") && anim.Progress > 0.8f)
				{
					allowShoot();
				}

				// && binds tighter than ||, so a shot also fires on any frame the button is up
				// while mustAutoShoot is set, which covers a release that came before loading
				// armed the shot.
				if (Input.GetMouseButtonUp(0) && canShoot || !Input.GetMouseButton(0) && mustAutoShoot)
				{
					canShoot = false;
					mustAutoShoot = false;
					ArrowPool.Draw();
					anim.Play("shoot", false, idle, 1.35f);

					Sfx.Play("BowShoot");
				}
			}
		}
	}
}

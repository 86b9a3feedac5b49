/*
 * Book pop-up that flies open from a given transform and shrinks back toward it on close. Open
 * stores the source position in popFrom, which Close later tweens back to before disabling itself.
 * The top strip slides in from a fixed offset on open and back out to that offset on close.
 */
using TorsaRen;
using DG.Tweening;
using TorsaRen.UI;
using UnityEngine;

namespace Museum
{
	/// <summary>
	/// Pop-up animated to see the Aquarium collection.
	/// </summary>
	public class BookOpenFish : SGButton
	{
		private float topOriginX;
		private Vector3 popFrom;
		private const float TopOffset = 150f;
		public bool Opened { get; private set; }

		private RectTransform page;
		private RectTransform top;

		protected override void Awake()
		{
			base.Awake();
			page = gameObject.GetComponentNamed<RectTransform>("Page", true);
			top = gameObject.GetComponentNamed<RectTransform>("Top", true);

			// Taken once so the top strip always slides back to its layout position; for example,
			// a top at x 40 slides from -110 to 40 on open.
			topOriginX = top.transform.localPosition.x;

			ActiveSfx = false;
		}
		public void Close()
		{
			Sfx.Play("BookClose");
			Opened = false;
			enabled = false;

			// Killing this transform's tweens first stops an unfinished open from fighting the
			// close tweens.
			DOTween.Kill(transform);
			transform.DOMove(popFrom, 0.2f);
			transform.DOScale(0.1f, 0.2f).OnComplete(Disable);
			top.transform.DOLocalMoveX(topOriginX - TopOffset, 0.55f).SetEase(UIAnimation.EaseDiscreet);
		}
		public void Open(Transform from)
		{
			Sfx.Play("BookOpen");
			popFrom = from.transform.position;
			Opened = true;
			enabled = true;
			Enable();

			page.transform.localScale = new Vector3(0.15f, 1f);
			page.transform.DOScale(1f, 0.6f).SetEase(UIAnimation.EaseInDiscreet);

			top.transform.localScale = new Vector3(5f, 1f);
			top.transform.DOScale(1f, 0.6f).SetEase(UIAnimation.EaseInDiscreet);

			top.transform.SetLocalX(topOriginX -TopOffset);
			top.transform.DOLocalMoveX(topOriginX, 0.55f).SetEase(Ease.InOutBack);

			// Same kill as in Close, so a pending close tween cannot pull the book back toward
			// popFrom while it opens.
			DOTween.Kill(transform);
			transform.position = popFrom;
			transform.rotation = Maths.Angle2D(50f);
			transform.localScale = Vector3.one * 0.1f;

			transform.DOScale(1f, 0.4f);
			transform.DOMove(Vector3.zero, 0.4f).SetEase(UIAnimation.EaseDiscreet);
			transform.DORotate(Vector3.zero, 0.45f, RotateMode.Fast).SetEase(Ease.OutCubic);
		}
	}
}

/*
 * Drives the aquarium screen. On start it fills a child displayer named after each fish catch id.
 * The open button and the book's own click then open or close a book pop-up over a fading blur.
 */
using DG.Tweening;
using Fishing;
using UnityEngine;
using TorsaRen;
using TorsaRen.UI;

namespace Museum
{
	/// <summary>
	/// Handle the main Aquarium UI.
	/// </summary>
	public class AquariumUI : SGUIElement
	{
        [SerializeField] private BookOpenFish book;
		[SerializeField] private SGBlur blur;
		[SerializeField] private SGButton buttonOpenBook;

		protected override void Awake()
		{
			base.Awake();

			blur.gameObject.SetActive(false);
			book.Disable();

			book.Clicked += close;
			buttonOpenBook.Clicked += open;
		}

		protected override void Start()
		{
            base.Start();

			// Link the FishCollectionDisplayers
			foreach (var id in SGUtils.EnumToArray<CatchId>())
			{
				
				if(id.IsFish())
				{
					var f = gameObject.GetComponentNamed<FishCollectionDisplayer>(id.Str(),true);
					if(f == null)
						Debug.LogError("Please add " + id + " in the FishCollectionDisplayer tab");
					f.Set(id);
				}
			}
		}

		private void close(SGButton b)
		{
			blur.FadeOut();
			book.Close();
			updateButton();
		}

		protected override void OnDestroy()
		{
			book.Clicked -= close;
		}

		private void open(SGButton b)
		{
			book.Open(b.transform);
			blur.FadeIn();
			updateButton();
		}
		private void updateButton()
		{
			// Reads book.Opened, so it must run after Open or Close has set it. The button moves
			// to y 0 while the book is open and back to its original y otherwise.
			buttonOpenBook.Rect.DOAnchorPosY(book.Opened ? 0f : buttonOpenBook.Display.AnchoredPosOrigin.y, 0.45f).SetEase(UIAnimation.EaseSmooth);
		}
	}
}

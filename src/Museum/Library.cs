/*
 * Builds the library shelf from ItemHelper.Books, creating a button for each book whose item count
 * is above zero. Clicking a button opens the shared BookOpen panel, hovering shows a title popup,
 * and Update shows each book's alert while its id is in itemState.New. Handlers subscribed in
 * Start are removed in OnDestroy.
 */
namespace Museum
{
	using System;
	using System.Collections.Generic;
	using Hero;
	using TorsaRen.UI;
	using UnityEngine;
	using Zenject;

	public class Library : SGUIElement
	{
		private const float shelfWidth = 220f;

		private const float secondShelfY = -106f;

		[SerializeField]
		private MuseumTopMenu topMenu;

		[SerializeField]
		private ButtonBook bookClosedprefab;

		[SerializeField]
		private TitlePopup bookTitle;

		[SerializeField]
		private BookOpen bookOpen;

		[SerializeField]
		private Transform container;

		private List<ButtonBook> books;

		private ItemState itemState;

		[Inject]
		private void Init(ItemState itemState)
		{
			this.itemState = itemState;
		}

		protected override void Start()
		{
			base.Start();
			this.books = new List<ButtonBook>();
			bool first = true;
			Vector2 position = Vector2.zero;
			foreach (ItemId itemId in ItemHelper.Books)
			{
				if (this.itemState.Get(itemId) > 0)
				{
					Vector2 size = BookData.GetSize(itemId);
					// Every book after the first moves right by its own width minus 12, so
					// neighbours overlap: after a book at x 0, a 30-wide book lands at 18.
					position = ((!first) ? new Vector2(position.x + size.x - 12f, position.y) : position);
					first = false;
					// Once x passes 220, the book is placed at the start of the second shelf, at
					// (0, −106).
					if (position.x > Vector2.zero.x + 220f)
					{
						position = new Vector2(0f, -106f);
					}
					ButtonBook buttonBook = UnityEngine.Object.Instantiate<ButtonBook>(this.bookClosedprefab);
					buttonBook.Id = itemId;
					buttonBook.Enable();
					buttonBook.Display.Set(this.container.transform, Vector3.zero, Vector3.zero, -999.9f, true);
					buttonBook.Rect.anchoredPosition = position;
					buttonBook.Structure.sizeDelta = size;
					buttonBook.Sprite.sprite = BookData.GetSpriteShelf(itemId);
					buttonBook.Clicked += this.onClickBook;
					buttonBook.Entered += this.onEnterBook;
					buttonBook.Exited += this.onExitBook;
					this.books.Add(buttonBook);
				}
			}
			// Activating the panel lets its Awake run before Disable hides it, so the parts that
			// Open needs are found in time.
			this.bookOpen.gameObject.SetActive(true);
			this.bookOpen.Disable();
			this.bookOpen.Clicked += this.onClickClose;
		}

		private void onClickBook(SGButton b)
		{
			ItemId id = ((ButtonBook)b).Id;
			this.bookOpen.Open(((ButtonBook)b).transform, id.Str());
			// Opening a book clears its New mark, so Update hides its alert on the next frame.
			if (this.itemState.New.Contains(id))
			{
				this.itemState.New.Remove(id);
			}
		}

		private void onClickRegister(SGButton b)
		{
			this.bookOpen.Open(b.transform, "Register");
		}

		private void onClickClose(SGButton b)
		{
			// Clicks are ignored while TopMenu.Upgrading. Closing the book also closes the top
			// menu if it is open.
			if (!TopMenu.Upgrading)
			{
				this.bookOpen.Close();
				if (this.topMenu.IsOpen)
				{
					this.topMenu.Close();
				}
			}
		}

		private void onEnterBook(SGButton b)
		{
			this.bookTitle.SetTerm("Items/Name/Unique/" + ((ButtonBook)b).Id);
			// The title popup is placed 0.3 world units below the hovered book.
			this.bookTitle.Display.Set(null, ((ButtonBook)b).transform.position + Vector3.down * 0.3f, Vector3.zero, -999.9f, true);
			this.bookTitle.Appear();
		}

		private void onExitBook(SGButton b)
		{
			this.bookTitle.Disappear();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (this.books != null)
			{
				foreach (ButtonBook buttonBook in this.books)
				{
					buttonBook.Clicked -= this.onClickBook;
					buttonBook.Entered -= this.onEnterBook;
					buttonBook.Exited -= this.onExitBook;
				}
			}
			if (this.bookOpen != null)
			{
				this.bookOpen.Clicked -= this.onClickClose;
			}
		}

		private void Update()
		{
			// Runs every frame, so an alert follows changes to itemState.New without any event.
			foreach (ButtonBook buttonBook in this.books)
			{
				buttonBook.Alert.gameObject.SetActive(this.itemState.New.Contains(buttonBook.Id));
			}
		}
	}
}

/*
 * A clickable shelf book that stores its ItemId and exposes its sprite and sized structure rect.
 * Awake creates its book alert icon, and Start places that icon above the book.
 */
namespace Museum
{
	using Hero;
	using TorsaRen.UI;
	using UnityEngine;
	using UnityEngine.UI;

	public class ButtonBook : SGButton
	{
		[SerializeField]
		private AlertIcon alertPrefab;

		[SerializeField]
		private Image sprite;

		[SerializeField]
		private RectTransform structure;

		public ItemId Id { get; set; }

		public RectTransform Structure
		{
			get
			{
				return this.structure;
			}
		}

		public Image Sprite
		{
			get
			{
				return this.sprite;
			}
		}

		public AlertIcon Alert { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			this.Alert = UnityEngine.Object.Instantiate<AlertIcon>(this.alertPrefab);
			this.Alert.SetIcon(AlertId.Book, 0, 1f);
		}

		protected override void Start()
		{
			base.Start();
			// The alert sits structure height / 100 world units above the book; a book 200 units
			// tall puts it 2 units up.
			this.Alert.transform.position = base.transform.position + new Vector3(0f, this.structure.sizeDelta.y / 100f);
		}
	}
}

/*
 * UI widget that shows one item's icon, count and title and refreshes whenever ItemState raises
 * Changed. The item id comes from the GameObject name unless that name starts with Slot, in which
 * case callers set it through SetId. For usable items, TryUse spends one item and flies a copy of
 * its sprite to a target; when nothing is left it can play a denied animation instead. The Changed
 * subscription is made in Awake and removed in OnDestroy.
 */
using I2.Loc;
using TorsaRen;
using TorsaRen.UI;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using DG.Tweening;

namespace Hero
{
	public class ItemView : SGUIElement
	{
		#region PROPERTIES
		
		[SerializeField] private	bool			hideIfNone;
		[SerializeField] private	bool			showMax;
		[SerializeField] private	bool			usable;
		[SerializeField] private	bool			displayDenied;
		[SerializeField] private	bool			hideXNb;

		GameObject itemUsedAnim;
		
		public ItemCategory		Category	{ get; private set; }
		public ItemId			Id			{ get; set; }
		public SGButton			Btn			{ get; private set; }
		public Localize			Title		{ get; private set; }
		public Text				Nb			{ get; private set; }
		public Image			Icon		{ get; private set; }
		
		// properties
		public int				Value { get { return itemState.Get(Id); } }
		
		#endregion
		
		#region ZENJECT
		
		ItemState itemState;
		
		[Inject] void Init(ItemState itemState)
		{
			this.itemState = itemState;
		}
		
		#endregion
		
		#region SGUIELEMENT
		
		protected override void	Awake()
		{
			base.Awake();
			
			// The icon is this object's own Image if it has one, otherwise a child found by the
			// name Icon.
			Icon	= GetComponent<Image>();
			if (Icon == null)
				Icon	= gameObject.GetComponentNamed<Image>("Icon");
			Btn		= GetComponent<SGButton>();
			Nb		= gameObject.GetComponentNamed<Text>("Nb");
			Title	= gameObject.GetComponentNamed<Localize>("Title");
			
			itemState.Changed += UpdateView;
			
			if (name.StartsWith("Slot") == false)
				SetId(name.ToEnum<ItemId>());

			// A hidden sprite object, parented here and scaled to 0.42, is created only for usable
			// items and is reused for every use animation.
			if (usable)
			{
				itemUsedAnim = new GameObject ();

				var renderer = itemUsedAnim.AddComponent<SpriteRenderer>();
				renderer.sprite = Resources.Load<Sprite>("Animation/Character/Soul/Skin/Items/" + Id);
				renderer.sortingLayerName = "UI overlay";
				itemUsedAnim.SetActive(false);

				itemUsedAnim.transform.SetParent(transform);
				itemUsedAnim.transform.localScale *= 0.42f;
			}
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			itemState.Changed -= UpdateView;
		}
		
		#endregion
		
		// interface
		public void SetId(ItemId id) { Id = id; Category = ItemHelper.GetCategory(Id); UpdateView(); }
		
		/// <summary>
		/// Only a positive count is spent. Any running tween on the flying sprite is killed so a
		/// repeated use restarts it from this slot, and the sprite hides itself when the 0.15
		/// second move ends.
		/// </summary>
		public bool TryUse(Transform target)
		{
			if (itemState.Get(Id) > 0)
			{
				itemState.Decrease(Id);

				UIAnimation.ResourceDecrease(this);

				DOTween.Kill(itemUsedAnim.transform);

				itemUsedAnim.transform.position = transform.position;
				itemUsedAnim.SetActive(true);
				itemUsedAnim.transform
					.DOMove(target.transform.position, 0.15f)
					.SetEase(Ease.InOutSine)
					.OnComplete(() => itemUsedAnim.SetActive(false));

				return true;
			}
			
			if (displayDenied)
				UIAnimation.ResourceDenied(this, Icon, Nb);
			
			return false;
		}
		
		public void UpdateView()
		{
			// SetId can reach UpdateView before Awake has run, so Awake runs first whenever Awaken
			// is false, fetching Nb, Icon and Btn.
			if (!Awaken)
				Awake();
			
			// set text to item nb or max
			int nb = itemState.Get(Id);

			if (Category == ItemCategory.Consumable)
			{
				// A count of 3 reads x3, or just 3 when hideXNb is set. With showMax, it is
				// replaced by the localized Max text in upper case once the cap is reached.
				Nb.text = (hideXNb ? string.Empty : "x") + nb;
				
				if (showMax && itemState.IsMaxed(Id))
				{
					Nb.text = ScriptLocalization.Common.Max;
					
					Nb.ToUpper();
				}
			}
			
			// set to hide if not owned
			if (hideIfNone)
			{
				// With hideIfNone, a zero count hides the icon and number and disables the button.
				bool open = nb > 0;
				
				Icon.gameObject.SetActive(open);
				if (Nb != null)		Nb.gameObject.SetActive(open);
				if (Btn != null)	Btn.enabled = open;
			}
		}
	}
}

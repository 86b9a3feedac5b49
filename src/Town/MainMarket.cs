/*
 * Runs the town market screen. MainMarket collects the buy buttons under the Unique and
 * Consumables children. It gives the unique buttons the items for sale in order and takes each
 * consumable's item from its button name. It then lays both rows out in arcs and animates them in.
 * A finished purchase returns through onBuy, which records the item and refreshes the button. Help
 * clicks open a merchant dialog. ButtonBuyItem prices its item from injected money settings and
 * lets a consumable be paid with a coupon.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using TorsaRen;
using TorsaRen.UI;
using Hero;
using Zenject;

namespace Town
{
/// <summary>
/// Market item (shop buy).
/// </summary>
public class ButtonBuyItem : ButtonBuy
{
	public delegate void ButtonBuyHandler(ButtonBuyItem b);
	public event ButtonBuyHandler ClickedHelp;
	public ItemView CouponSource { get; set; }
	public ItemView ItemView { get; private set; }
	private ItemId Id { get { return ItemView.Id; }}

	private SGButton help;


	private Transform coupon;

	private resources.MoneySettings prices;
        private Map.StagesState stageState;
        private Map.StageData stageData;
        private ItemState itemState;

	[Inject]
        private void Init(resources.MoneySettings prices, ItemState itemState, Map.StageData stageData, Map.StagesState stageState)
	{
		this.prices = prices;
                this.itemState = itemState;
                this.stageData = stageData;
                this.stageState = stageState;
        }
        protected override void Awake()
	{
		base.Awake();

		ItemView = GetComponent<ItemView>();

		coupon = gameObject.GetComponentNamed<Transform>("Coupon", true);
		help = gameObject.GetComponentNamed<SGButton>("Help", true);

		MoneyBox.SetForCard(Rect);

		help.Clicked += onClickHelp;
		itemState.Changed += updateCoupon;
	}
	protected override void Click()
	{
		// A consumable that is not sold out is paid with a coupon when CouponSource.TryUse
		// succeeds, going straight to onBuySuccess. Otherwise base.Click runs the normal buy.
		if(!SoldOut && ItemView.Category == ItemCategory.Consumable && CouponSource.TryUse(transform))
		{
			onBuySuccess();
		}
		else
		{
			base.Click();
		}
	}

	protected override void onBuySuccess()
	{
		base.onBuySuccess();
		Sfx.PlayItem(ItemView.Id);
	}
	protected override void onCantTryBuy()
	{
		base.onCantTryBuy();
		if(ItemView.Category == ItemCategory.Consumable)
			UIAnimation.ResourceDenied(ItemView.Nb.GetComponent<SGUIElement>(), null, ItemView.Nb);
	}

	private void onClickHelp(SGButton b)
	{
		if(ClickedHelp != null)
			ClickedHelp(this);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(itemState != null)
			itemState.Changed -= updateCoupon;
		if(help != null)
			help.Clicked -= onClickHelp;
	}
	public void Set(ItemId id)
	{
		ItemView.SetId(id);
		UpdateView();
	}
	private void updateCoupon()
	{
		// Only consumables swap views. Holding any coupon hides the price box and shows the coupon
		// mark, and zero coupons does the reverse. The method runs on itemState.Changed, so the
		// swap follows the coupon count.
		if(ItemView.Category == ItemCategory.Consumable)
		{
			int nbCoupon = itemState.Get(ItemId.Coupon);
			MoneyBox.gameObject.SetActive(nbCoupon == 0);
			coupon.gameObject.SetActive(nbCoupon > 0);
		}
	}

	public void UpdateView()
	{
		// A maxed item is marked sold out and its Price is left unchanged.
		SoldOut = itemState.IsMaxed(Id);
		if(!SoldOut)
		{
			if(ItemView.Category == ItemCategory.Consumable)
			{
				// The consumable price is the BattleWon value for completed combats against the
				// total combat count, times this item's ratio looked up by its id string, then
				// rounded.
				Price = Mathf.Round(prices.BattleWon.Get(stageState.TotalCombatCompleted, stageData.TotalNbCombat) *
					prices.LastChestRatio[Id.Str()]);
			}
			else
			{
				// Other items are priced by their index in the market list against the last index,
				// times a per-item coefficient that defaults to 1.
				float ratio = prices.ItemsPriceCoef.ContainsKey(Id)? prices.ItemsPriceCoef[Id] : 1f;
				Price = prices.MarketItem.Get(ItemData.MarketList.IndexOf(Id), ItemData.MarketList.Count-1) * ratio;
			}
		}

		updateView();

		ItemView.Icon.sprite = ItemHelper.GetSprite(Id);
		ItemView.Icon.SetNativeSize();
		ItemView.Title.SetTerm(ItemHelper.GetNameTerm(Id));

		updateCoupon();
	}
}

/// <summary>
/// Logic for the market.
/// </summary>
public class MainMarket : MainBase
{
	[SerializeField] private ItemView coupon;
	[SerializeField] private SGAnimation merchant1;
	[SerializeField] private SGAnimation merchant2;

	private Transform unique;
	private Transform consum;

	private ButtonBuyItem[] btnUnique;
	private ButtonBuyItem[] btnConsum;

	private ButtonBuyItem[] allBtnBuy;

	private readonly Vector2 intervalUnique = new Vector2(260f, 10f);
	private readonly Vector2 intervalConsumable = new Vector2(235f, 10f);

	private Pet.PetState petState;

	private ItemState itemState;
	private EquipmentState equipmentState;
	private Dialog dialog;
	private PopupItem popupItem;

	private PopupEquipment popupEquipment;

	[Inject]
	private void Init(Pet.PetState petState, ItemState itemState, EquipmentState equipmentState, Dialog dialog, PopupItem popupItem,PopupEquipment popupEquipment)
	{
		this.petState = petState;
		this.itemState = itemState;
		this.equipmentState = equipmentState;
		this.dialog = dialog;
		this.popupItem = popupItem;
		this.popupEquipment= popupEquipment;
	}
	protected override void Awake()
	{
		base.Awake();

		unique = gameObject.GetComponentNamed<Transform>("Unique", true);
		consum = gameObject.GetComponentNamed<Transform>("Consumables", true);

		btnConsum = consum.GetComponentsInChildren<ButtonBuyItem>();
		btnUnique = unique.GetComponentsInChildren<ButtonBuyItem>();
		allBtnBuy = gameObject.GetComponentsInChildren<ButtonBuyItem>();
	}
	protected override void Start()
	{
		base.Start();

		Music.FadeInside(0.4f);
		Ambient.Play(AmbientId.Market);

		foreach (var b in allBtnBuy)
		{
			b.Bought += onBuy;
			b.ClickedHelp += onHelp;
		}

		List<ItemId> itemsList = itemState.GetForSales();

		// Link items to buttons
		foreach (var bu in btnUnique)
		{
			if(itemsList.Count > 0){
				bu.Set(itemsList[0]);
				itemsList.RemoveAt(0);
			}
			else
				bu.gameObject.SetActive(false);
		}

		foreach (var bu in btnConsum)
		{
			bu.CouponSource = coupon;
			// The item id comes from the button's GameObject name, so each name must parse as an
			// ItemId.
			bu.Set(((Object)bu).name.ToEnum<ItemId>());
                        // Pet food stays hidden until a pet is owned.
                        if(bu.ItemView.Id == ItemId.PetFood && !petState.OwnAPet)
                                bu.gameObject.SetActive(false);
                }

		// Distribute in arc
		UIHelper.DistributeInArc(btnUnique, intervalUnique, UISettings.CardFanLayoutY, 3, 0.7f);
		UIHelper.DistributeInArc(btnConsum, intervalConsumable, UISettings.CardFanLayoutY, 3, 0.7f);

		// Animated
		for (int i = 0; i < btnUnique.Length; i++)
			if(btnUnique[i].gameObject.activeSelf)
				UIAnimation.CardIn(i, btnUnique[i]);

		for (int i = 0; i < btnConsum.Length; i++)
			if(btnConsum[i].gameObject.activeSelf)
				UIAnimation.CardIn(i, btnConsum[i]);
	}

	private void onBuy(ButtonBuy b)
	{
		var bbi = (ButtonBuyItem)b;
		var id = bbi.ItemView.Id;
		// Acquire runs before UpdateView, so the refreshed button sees the new stock and can turn
		// sold out.
		itemState.Acquire(id);
		bbi.UpdateView();

		if(id.IsRing())
		{
			// A ring also unlocks its equipment by id string and pops an equipment card built from
			// RingB and the ring's set.
			equipmentState.Unlock(id.Str(),true);
					popupEquipment.Pop(new List<EquipmentIds> { new EquipmentIds("RingB",EquipmentHelper.GetSet(id.Str()))});
		}
		

		// Unique animated description pop
		bool isUnique = bbi.ItemView.Category == ItemCategory.Unique;
		if(isUnique)
		{
			if(!id.IsRing() && !id.IsBook())
				popupItem.Pop(id);
			UIHelper.DistributeInArc(btnUnique, intervalUnique, UISettings.CardFanLayoutY, 3, 0.6f, true);
		}

		// The particles appear at the bought button, turned to match its tilt in the arc.
		Particles.Play(isUnique ? ParticleId.RibbonHorizontal : ParticleId.ShineVertical , b.transform.position).transform.SetAngleZ(bbi.transform.localRotation.eulerAngles.z);

	}

	/// <summary>
	/// Open dialog box for boss/owner.
	/// </summary>
	private void onHelp(ButtonBuyItem b)
	{
				// Consumables go to the second merchant and everything else to the first. The
				// matching merchant animation is passed to the dialog.
				var npcId = b.ItemView.Id.IsConsumable() ? NpcTownId.Merchant2 : NpcTownId.Merchant1;
				dialog.Begin(npcId.Str(), b.ItemView.Id.Str(), 0f, npcId == NpcTownId.Merchant1 ? merchant1 : merchant2);
	}
	protected override void OnDestroy()
	{
		foreach (var b in allBtnBuy)
		{
			b.Bought -= onBuy;
			b.ClickedHelp -= onHelp;
		}
	}
}
}

/// <summary>
/// Names the kinds of alert: dialogs, items such as clovers and coupons, pets and quests.
/// </summary>
public enum AlertId
{
	Dialog,
	Soulon,
	Clover,
	Coupon,
	PetFood,
	Purse,
	Book,
	Pet,
	Quest,
	BarmanDialog,
	NpcDialog,
}

/// <summary>
/// Lists loot equipment values: None, Armor or Ring.
/// </summary>
public enum EquipmentLoot
{
	None,
	Armor,
	Ring
}

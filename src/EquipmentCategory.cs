/// <summary>
/// Sorts equipment into four categories: Armor, Melee, Range and Ring.
/// </summary>
public enum EquipmentCategory
{
	Armor, Melee, Range, Ring
}

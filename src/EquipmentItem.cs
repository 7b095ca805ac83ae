/// <summary>
/// Equipment adds its stat bonuses to the final stats; one with no bonus for a stat may instead swap that
/// stat into magic through mSwapBonus (ADDSTRTOINT, ADDAGITOINT, ADDVITTOINT).
/// </summary>
public class EquipmentItem : Item
{
	public string mSwapBonus = string.Empty;
}

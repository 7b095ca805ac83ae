/// <summary>
/// Kinds of NPC, with None as the first value, zero.
/// </summary>
public enum NPCType
{
	None,
	Shop,
	ItemShop,
	EquipShop,
	Advice,
	TileSorter,
	Dungeon,
	Location,
	StarblockShop,
	QuestReplacer,
	Gambler,
	BuffShop
}

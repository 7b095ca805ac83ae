/// <summary>
/// HealBonus is the same value as AdditionalHealing, the name the hero data uses.
/// </summary>
public enum SkillType
{
	None,
	AdditionalHealing,
	HealBonus = AdditionalHealing,
	EnemyTurnCountBonus,
	MagicBonus,
	CriticalBonus,
	EvasionBonus,
	FastMovement,
	Thrifty,
	ShieldSave,
	MoneyBonus,
	ChestBonus,
	ItemSave,
	ShieldBonus,
	AgilityBonus,
	BossAttackBonus
}

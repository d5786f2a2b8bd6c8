/// <summary>
/// The kind of chest being opened. The rarities follow the two special chests, so that a chest
/// def's ChestRarity (2 for Common to 5 for Legendary) casts to its type, and Roulette maps
/// (2 + type) % 4 onto its Common, Rare, Epic, Legendary names.
/// </summary>
public enum ChestType {
	Ad,
	Champion,
	Common,
	Rare,
	Epic,
	Legendary
}

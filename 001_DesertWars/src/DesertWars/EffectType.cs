namespace DesertWars {
	/// <summary>
	/// What an Effect on a car stands for: the HUD picks the icon, status text and bar of the
	/// effects by it.
	/// </summary>
	public enum EffectType {
		Fire,
		Burn,
		Repair,
		HealIcon,
		Shield,
		ShieldIcon,
		Invincibility,
		Vampirism,
		Invisible,
		Slow,
		DeBuff,
		Focus,
		Rage,
		Missile,
		Sedan,
		FastStart,
		DamageBoost,
		ExtraDamage,
		PickUpExtraDamage,
		RamBoost,
		ExtraRamDamage,
		PlasmaBolts
	}
}

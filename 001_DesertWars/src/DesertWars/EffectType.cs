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
		Invincibility,
		Invisible,
		Slow,
		DeBuff,
		Focus,
		Rage,
		Missile,
		FastStart,
		ExtraDamage,
		PickUpExtraDamage,
		ExtraRamDamage,
		PlasmaBolts
	}
}

namespace DesertWars {
	/// <summary>
	/// An effect running on a car, shown by the HUD for the local player: the main effect of the
	/// car's skill drives the status bar, the others get an icon. Progress runs from 0 to 1 while
	/// the effect charges or lasts.
	/// </summary>
	public class Effect {
		public EffectType type;
		public bool isMain;
		public bool isUsed;
		public bool isDone;
		public bool isCooldown;
		public float progress;

		public Effect(EffectType type) {
			this.type = type;
		}
	}
}

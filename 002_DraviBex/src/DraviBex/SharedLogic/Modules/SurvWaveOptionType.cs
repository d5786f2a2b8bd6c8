/*
 * The kind of option that a SurvWaveDef row gives its wave.
 */
namespace DraviBex.SharedLogic.Modules
{
	public enum SurvWaveOptionType
	{
		Setting,
		Time,
		PickupBattle,
		PickupCooldown,
		Bot
	}
}

/*
 * Effect kinds by declaration order: GATLING is 0 and EXPLOSION is 1.
 */
namespace DesertWars
{
	public enum F3DFXType
	{
		GATLING,
		EXPLOSION
	}
}

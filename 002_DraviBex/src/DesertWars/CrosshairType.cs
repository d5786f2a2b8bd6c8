/*
 * An enum without members; any value of it comes from a cast or the default.
 */
namespace DesertWars
{
	public enum CrosshairType
	{
	}
}

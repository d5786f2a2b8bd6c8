/*
 * Declares no named values, so only the default 0 or casts produce one.
 */
namespace DesertWars
{
	public enum CarHullType
	{
	}
}

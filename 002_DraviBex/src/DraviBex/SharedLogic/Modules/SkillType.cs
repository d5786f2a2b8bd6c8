/*
 * Kinds of skill; SkillDef.SkillType picks one.
 */
namespace DraviBex.SharedLogic.Modules
{
	public enum SkillType
	{
		Default,
		Passive,
		Barrier,
		Dub,
		Overload,
		Plague
	}
}

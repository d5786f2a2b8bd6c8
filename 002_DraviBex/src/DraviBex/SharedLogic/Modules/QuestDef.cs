using System;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A quest: reach Amount in QuestType (for the item Param, when the type names one). Regular
	/// quests (QuestClass "Regular") are the combat missions, replaced CooldownTime seconds after
	/// their reward is claimed; "Career" quests belong to the career steps.
	/// </summary>
	[Serializable]
	public class QuestDef
	{
		public string Id;
		public string QuestClass;
		public string QuestType;
		public string Param;
		public int Amount;
		public string RevenueId;
		public string RevenueId2;
		public int CooldownTime;
	}
}

/*
 * Serializable career step row holding three quest ids, a name and two reward ids.
 */
namespace DraviBex.SharedLogic.Modules
{
	[System.Serializable]
	public class CareerStepDef
	{
		public string Id;
		public string Quest1;
		public string Quest2;
		public string Quest3;
		public string Name;
		public string RewardId;
		public string RewardId2;
	}
}

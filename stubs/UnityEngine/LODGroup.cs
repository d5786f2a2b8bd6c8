// Stand-in for Unity's UnityEngine.LODGroup: nothing is drawn, so no level of detail is chosen.
namespace UnityEngine
{
	public class LODGroup : Component
	{
		public void ForceLOD(int index)
		{
		}
	}
}

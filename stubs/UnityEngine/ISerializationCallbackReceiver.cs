// Stand-in for Unity's UnityEngine.ISerializationCallbackReceiver: Instantiate calls OnAfterDeserialize on clones.
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();

		void OnAfterDeserialize();
	}
}

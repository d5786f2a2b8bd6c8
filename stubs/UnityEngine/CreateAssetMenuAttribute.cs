// Stand-in for Unity's UnityEngine.CreateAssetMenuAttribute: an editor menu entry for a ScriptableObject; nothing reads it here.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }

		public string fileName { get; set; }

		public int order { get; set; }
	}
}

// Stand-in for Unity's UnityEngine.SerializeField: marks a non-public field as serialized (the stand-in gives it placeholders).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}

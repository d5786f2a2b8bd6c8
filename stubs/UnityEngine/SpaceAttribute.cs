// Stand-in for Unity's UnityEngine.SpaceAttribute: inspector spacing; nothing reads it here.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute
	{
	}
}

using System;

namespace UnityDI
{
	/// <summary>
	/// Marks a field that Container.BuildUp fills with what is registered under the field's type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class DependencyAttribute : Attribute
	{
	}
}

using System;

namespace DraviBex.SharedLogicBase
{
	/// <summary>
	/// Marks a module method that runs as a command, on the client and on the back end alike.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class SharedCommandAttribute : Attribute
	{
	}
}

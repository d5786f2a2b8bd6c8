using System;

namespace DraviBex.SharedLogicBase
{
	/// <summary>
	/// Names the page of the game definitions that an injected list of defs is read from.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class GooglePageRefAttribute : Attribute
	{
		public string Page { get; private set; }

		public GooglePageRefAttribute(string page)
		{
			Page = page;
		}
	}
}

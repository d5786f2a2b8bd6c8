using System;
using System.Collections.Generic;
using System.Linq;

namespace DraviBex.SharedLogicBase
{
	public static class EnumerableExtensions
	{
		/// <summary>
		/// Picks an item by weight with a random value drawn beforehand, in [0, 1), so that the
		/// client and the back end pick the same.
		/// </summary>
		public static T ChooseByPredefinedRandom<T>(this IEnumerable<T> items, Func<T, int> weight, double random)
		{
			var list = items.ToList();
			var total = list.Sum(weight);
			var target = random * total;
			foreach (var item in list)
			{
				target -= weight(item);
				if (target < 0)
					return item;
			}
			return list.LastOrDefault();
		}
	}
}

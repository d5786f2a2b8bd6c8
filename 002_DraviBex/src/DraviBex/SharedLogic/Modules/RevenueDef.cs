/*
 * An amount of soft (Ingame) and hard (Real) money, found by its Id.
 */
using System;

namespace DraviBex.SharedLogic.Modules
{
	[Serializable]
	public class RevenueDef
	{
		public string Id;
		public int Ingame;
		public int Real;
	}
}

using System.Collections.Generic;
using System.Linq;
using DraviBex.SharedLogicBase;
using UnityDI;

namespace DraviBex.SharedLogic.Modules
{
	/// <summary>
	/// A test module of the shared logic, with its own money and name.
	/// </summary>
	public class MyTestModuleLogic : SharedLogicModule<MyTestModuleState>
	{
		[GooglePageRef("MyTest")]
		[Dependency]
		private List<MyTestDef> _myTestDefs;

		[SharedCommand]
		internal void IncrementMoney()
		{
			State.Money++;
		}

		[SharedCommand]
		internal void AnotherTestCommand()
		{
			State.AnotherTestCommandCount++;
		}

		[SharedCommand]
		internal void AddByDefinition(string id)
		{
			State.Money += _myTestDefs.First(d => d.Id == id).Amount;
		}

		[SharedCommand]
		internal void SetPlayerName(string newName)
		{
			State.PlayerName = newName;
		}
	}
}

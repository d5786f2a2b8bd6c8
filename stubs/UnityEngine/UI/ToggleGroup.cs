// Stand-in for Unity UI's ToggleGroup: of the toggles under it, one is on at a time; turning one on turns the others off.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class ToggleGroup : EventSystems.UIBehaviour
	{
		private readonly List<Toggle> _toggles = new List<Toggle>();

		/// <summary>The stand-in's Toggle has no group field: the group takes the toggles on its children.</summary>
		private void Awake()
		{
			foreach (Toggle toggle in GetComponentsInChildren<Toggle>(true))
			{
				Toggle member = toggle;
				_toggles.Add(member);
				member.onValueChanged.AddListener(isOn =>
				{
					if (!isOn)
					{
						return;
					}

					foreach (Toggle other in _toggles)
					{
						if (other != member)
						{
							other.isOn = false;
						}
					}
				});
			}
		}
	}
}

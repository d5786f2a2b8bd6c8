using System.Collections.Generic;
using UnityEngine;

namespace DraviBex.UI {
	/// <summary>
	/// A menu screen whose buttons switch between tabs: tab i belongs to button i. The page on a tab
	/// (an ITabPage) is told when its tab is selected or left.
	/// </summary>
	public class TabPanel : MenuScreenBase {
		public List<GameObject> tabs = new List<GameObject>();

		public void ShowTab(int index) {
			ShowTab(tabs[index]);
		}

		public void ShowTab(GameObject tab) {
			for (int i = 0; i < tabs.Count; i++) {
				if (tabs[i] == tab) {
					continue;
				}
				var page = tabs[i].GetComponent<ITabPage>();
				if (page != null) {
					page.StopAnimations();
					page.SetActive(false);
				}
				tabs[i].SetActive(false);
				if (i < _buttons.Count) {
					_buttons[i].State = ButtonState.Normal;
				}
			}

			tab.SetActive(true);
			var selectedPage = tab.GetComponent<ITabPage>();
			if (selectedPage != null) {
				selectedPage.SetActive(true);
			}
			var index = tabs.IndexOf(tab);
			if (index >= 0 && index < _buttons.Count) {
				_buttons[index].State = ButtonState.Active;
			}
		}
	}
}

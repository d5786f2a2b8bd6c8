// Stand-in for TextMesh Pro's TMP_InputField: holds the text typed into it.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable
	{
		[SerializeField]
		private string m_Text = string.Empty;

		/// <summary>The typed text; null is stored as empty.</summary>
		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}
	}
}

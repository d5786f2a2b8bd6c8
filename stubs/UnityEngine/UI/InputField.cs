// Stand-in for Unity UI's InputField: holds the text typed into it.
namespace UnityEngine.UI
{
	public class InputField : Selectable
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

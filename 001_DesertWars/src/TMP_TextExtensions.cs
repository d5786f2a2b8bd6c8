using System.Text;
using TMPro;

/// <summary>
/// Setting formatted text on a text component.
/// </summary>
public static class TMP_TextExtensions {
	private static readonly StringBuilder Builder = new StringBuilder(256);

	public static void SetConcatFormat(this TMP_Text text, string format, params object[] args) {
		Builder.Length = 0;
		text.SetText(Builder.ConcatFormat(format, args));
	}
}

// Stand-in for TextMesh Pro's TMP_Text: a text holder; SetText fills {0}-style placeholders with numbers as TextMesh Pro does.
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField]
		private string m_text = string.Empty;

		[SerializeField]
		private float m_fontSizeMax = 72f;

		[SerializeField]
		private Material m_sharedMaterial;

		/// <summary>The shown text; null is stored as empty.</summary>
		public virtual string text
		{
			get { return m_text; }
			set { m_text = value ?? string.Empty; }
		}

		/// <summary>The alpha of the text's colour.</summary>
		public float alpha
		{
			get { return color.a; }
			set
			{
				Color c = color;
				c.a = value;
				color = c;
			}
		}

		public float fontSizeMax
		{
			get { return m_fontSizeMax; }
			set { m_fontSizeMax = value; }
		}

		public virtual Material fontSharedMaterial
		{
			get { return m_sharedMaterial; }
			set { m_sharedMaterial = value; }
		}

		public void SetText(string sourceText)
		{
			text = sourceText;
		}

		/// <summary>Shows the builder's current contents.</summary>
		public void SetText(StringBuilder sourceText)
		{
			text = sourceText == null ? string.Empty : sourceText.ToString();
		}

		/// <summary>Shows the format with {0} replaced by the number; see <see cref="Format"/>.</summary>
		public void SetText(string sourceText, float arg0)
		{
			text = Format(sourceText, arg0, 0f, 0f);
		}

		/// <summary>Shows the format with {0} and {1} replaced by the numbers; see <see cref="Format"/>.</summary>
		public void SetText(string sourceText, float arg0, float arg1)
		{
			text = Format(sourceText, arg0, arg1, 0f);
		}

		// Replaces each {i} or {i:p} (i the argument 0..2, p the decimal places, 0 when left out) by
		// the argument rounded to p decimals, e.g. "{0:2}" with 2.5f gives "2.50" and "+{0}" with
		// 5 gives "+5". Anything else, including a brace that starts no placeholder, is copied as is.
		private static string Format(string format, float arg0, float arg1, float arg2)
		{
			if (format == null)
			{
				return string.Empty;
			}

			var result = new StringBuilder(format.Length + 8);
			int i = 0;
			while (i < format.Length)
			{
				int end;
				int index;
				int precision;
				if (format[i] == '{' && TryReadPlaceholder(format, i, out end, out index, out precision))
				{
					float arg = index == 0 ? arg0 : index == 1 ? arg1 : arg2;
					double rounded = System.Math.Round((double)arg, precision, System.MidpointRounding.AwayFromZero);
					result.Append(rounded.ToString("F" + precision, CultureInfo.InvariantCulture));
					i = end + 1;
				}
				else
				{
					result.Append(format[i]);
					i++;
				}
			}

			return result.ToString();
		}

		// Reads "{i}" or "{i:p}" starting at start; end is the index of the closing brace.
		private static bool TryReadPlaceholder(string format, int start, out int end, out int index, out int precision)
		{
			end = -1;
			index = 0;
			precision = 0;
			int i = start + 1;
			if (i >= format.Length || format[i] < '0' || format[i] > '2')
			{
				return false;
			}

			index = format[i] - '0';
			i++;
			if (i < format.Length && format[i] == ':')
			{
				i++;
				int digits = 0;
				while (i < format.Length && char.IsDigit(format[i]))
				{
					precision = precision * 10 + (format[i] - '0');
					digits++;
					i++;
				}

				if (digits == 0 || precision > 9)
				{
					return false;
				}
			}

			if (i >= format.Length || format[i] != '}')
			{
				return false;
			}

			end = i;
			return true;
		}
	}
}

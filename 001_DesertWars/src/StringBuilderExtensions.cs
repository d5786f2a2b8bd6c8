using System.Text;

/// <summary>
/// Building text in place.
/// </summary>
public static class StringBuilderExtensions {
	/// <summary>
	/// Appends the formatted text and returns the builder, so the result can be handed on at once.
	/// </summary>
	public static StringBuilder ConcatFormat(this StringBuilder builder, string format, params object[] args) {
		if (format != null) {
			builder.AppendFormat(format, args);
		}
		return builder;
	}

	/// <summary>
	/// Appends the number without making a string of it.
	/// </summary>
	public static StringBuilder Concat(this StringBuilder builder, int value) {
		if (value < 0) {
			builder.Append('-');
			if (value == int.MinValue) {
				return builder.Append("2147483648");
			}
			value = -value;
		}
		int divisor = 1;
		while (value / divisor >= 10) {
			divisor *= 10;
		}
		for (; divisor > 0; divisor /= 10) {
			builder.Append((char)('0' + value / divisor % 10));
		}
		return builder;
	}
}

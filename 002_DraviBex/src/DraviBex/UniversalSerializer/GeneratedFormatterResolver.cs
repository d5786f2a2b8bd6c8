/*
 * Resolves each type's MessagePack formatter once, in the static constructor of FormatterCache<T>,
 * and then serves it from that static field; UniversalSerializer.Serializer hands this resolver to
 * every Serialize and Deserialize call.
 */
using System;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

namespace DraviBex.UniversalSerializer
{
	/// <summary>
	/// Finds a type's formatter among the game's generated ones by their naming rule,
	/// MessagePack.Formatters.&lt;namespace&gt;.&lt;name&gt;Formatter, else takes MessagePack's standard one.
	/// </summary>
	public sealed class GeneratedFormatterResolver : IFormatterResolver
	{
		public static readonly GeneratedFormatterResolver Instance = new GeneratedFormatterResolver();

		public IMessagePackFormatter<T> GetFormatter<T>()
		{
			return FormatterCache<T>.Formatter;
		}

		private static class FormatterCache<T>
		{
			public static readonly IMessagePackFormatter<T> Formatter;

			static FormatterCache()
			{
				var type = typeof(T);
				// Generic, array and nested types, and those without a namespace, skip the lookup
				// and go straight to StandardResolver.
				if (!type.IsGenericType && !type.IsArray && !type.IsNested && type.Namespace != null)
				{
					// E.g. TutorialState looks for
					// MessagePack.Formatters.DraviBex.SharedLogic.Modules.TutorialStateFormatter,
					// searched only in this assembly.
					var formatterType = typeof(GeneratedFormatterResolver).Assembly.GetType("MessagePack.Formatters." + type.Namespace + "." + type.Name + "Formatter");
					if (formatterType != null)
					{
						Formatter = (IMessagePackFormatter<T>)Activator.CreateInstance(formatterType);
						return;
					}
				}
				Formatter = StandardResolver.Instance.GetFormatter<T>();
			}
		}
	}
}

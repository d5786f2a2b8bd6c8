/*
 * An empty record: it carries no fields or data.
 */
using MessagePack;

namespace S
{
	[MessagePackObject(false)]
	public class MigrationModule_OnUserLogin
	{
	}
}

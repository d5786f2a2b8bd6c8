// Namespaces of the game that its shared files name only in `using` lines.
namespace DraviBex.SharedLogicWrapper
{
}

namespace DraviBex.Analytics
{
}

namespace ServerShared.Moneys
{
}

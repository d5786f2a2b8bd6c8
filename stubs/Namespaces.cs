// Stand-in for outside libraries that the game's files name only in `using` lines,
// compiled into the game's assembly (an empty namespace is not seen across assemblies):
// the declarations let those lines compile; nothing of them is called.
namespace JsonExSerializer
{
}

namespace PS.NprefsLocalStorage
{
}

// Stand-in for outside libraries that the game's files name only in `using` lines,
// compiled into the game's assembly (an empty namespace is not seen across assemblies):
// the declarations let those lines compile; nothing of them is called.
namespace JsonExSerializer
{
}

namespace PS.NprefsLocalStorage
{
}

namespace UnityEngine.Playables
{
}

namespace UnityEngine.Scripting
{
}

namespace UnityEngine.Serialization
{
}

namespace DG.Tweening.Plugins.Options
{
}

namespace Tayx.Graphy.Utils.NumString
{
}

namespace ProBuilder2.Common
{
}

namespace PlayFab
{
}

namespace Pinwheel.UltraScroll
{
}

namespace Pathfinding.Util
{
}

namespace Assets.Scripts.Game
{
}

namespace CIS.Resource
{
}

namespace Common.Utils
{
}

namespace GrandPrix_PC
{
}

namespace MapData.Gameplay
{
}

namespace Props
{
}

namespace Stats
{
}

namespace Stores
{
}

namespace UI
{
}

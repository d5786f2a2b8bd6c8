// Namespaces of the game that its client files name only in `using` lines.
namespace MessageBox {
}

namespace DraviBex.Serialized {
}

namespace DraviBex.ServerClientUtils.Endpoints {
}

namespace DraviBex.UI.Command {
}

namespace DraviBex.UI.CommandContainer {
}

namespace DraviBex.UI.CommandViews {
}

namespace SharedLogicClient {
}

namespace DesertWars.Audio {
}

namespace DesertWars.Main.ScriptableObjects {
}

namespace DraviBex.MatchMaking {
}

namespace DraviBex.PremiumShop.Defs {
}

namespace DraviBex.QuestsShared.Modules {
}

namespace DraviBex.SharedLogic.Economy {
}

namespace DraviBex.SharedLogicBase.Modules {
}

namespace DraviBex.SharedLogicClient.Ui {
}

namespace DraviBex.ShopCore.Defs {
}

namespace DraviBex.Toggles {
}

namespace DraviBex.UI.Level {
}

namespace DraviBex.SharedLogic.Requests {
}

namespace DraviBex.SharedLogic.Responses {
}

namespace DraviBex.ServerHelpers {
}

namespace DraviBex.LocalData {
}

namespace DraviBex.SharedLogicClient.Statistics.EventData {
}

namespace DesertWars.Protobuff {
}

namespace DraviBex.ConfigClasses {
}

namespace DraviBex.Mp {
}

namespace DraviBex.ClientCommon {
}

namespace DesertWars.Scripts.Car.Upgrades.Def {
}

namespace DraviBex.SharedLogic.Modules.UserDataModules {
}

namespace DesertWars.Custom_Maps {
}

namespace DesertWars.Data {
}

namespace DesertWars.FtueCustomGame {
}

namespace DesertWars.Monetization {
}

namespace DesertWars.Utilities {
}

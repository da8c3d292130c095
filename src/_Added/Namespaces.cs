// Namespaces that first-commit files name in a `using` and whose types the build does not need: declared empty so that those usings compile.
namespace Gladiabots.Arbitrations.API { }
namespace Gladiabots.Comm { }
namespace Gladiabots.GameDataGeneration { }
namespace Gladiabots.Marketplace { }
namespace Gladiabots.Multiplayer { }
namespace Gladiabots.PinSDK { }
namespace Gladiabots.Quests.API { }
namespace Gladiabots.Simulation.Tiles { }
namespace Gladiabots.Tournaments { }
namespace Gladiabots.Trophies.Exceptions { }
namespace Gladiabots.UserInterface { }
namespace KKILOGNPGNC.AJIIKPNMBGP { }

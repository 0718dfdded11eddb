/*
 * Namespaces that files import but take nothing from.
 */
namespace PVBackendLogic.GameEvents { }
namespace PVBackendLogic.Enums { }
namespace Logic.Interfaces { }
namespace Logic.Unity { }
namespace Plugin.Backend { }
namespace MidaVel.Plugin.Events { }
namespace CoreUtilities { }

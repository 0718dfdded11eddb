/*
 * Namespaces that files import but take nothing from.
 */
namespace PVBackendLogic.GameEvents { }
namespace PVBackendLogic.Enums { }
namespace Logic.Interfaces { }
namespace Logic.Unity { }
namespace Plugin.Backend { }
namespace BBG.Common { }
namespace MidaVel.Analytics { }
namespace MidaVel.Analytics.Events { }
namespace MidaVel.PVLogic { }
namespace MidaVel.Plugin.Unity.Animators { }
namespace MidaVel.Plugin.Events { }
namespace CoreUtilities { }
namespace MidaVel.MemoryManager { }
namespace MementoSpaceADV { }
namespace MementoSpaceADV.Common { }

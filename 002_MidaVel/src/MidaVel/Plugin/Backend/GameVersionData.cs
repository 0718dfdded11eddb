/*
 * Builds a version and device description once, at construction, and bundles it with the player
 * resource, the other resources and the logic assemblies. ToString returns that description, for
 * example "Game/1.0; os; 8192Mb; 1920x1080; model".
 */
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MidaVel.Plugin.Backend
{
    public class GameVersionData
    {
        private readonly string GameName;
        private readonly string Version;
        public readonly string EventVersion;
        private readonly string VersionString;
        public readonly PVResourceData PlayerResource;
        public readonly IEnumerable<PVResourceData> Resources;
        public readonly IEnumerable<Assembly> LogicAssemblies;

        public GameVersionData(string gameName, string eventVersion, PVResourceData playerResource, IEnumerable<PVResourceData> resources, IEnumerable<Assembly> logicAssemblies)
        {
            GameName = gameName;
            // Application.version is read once here, so the object keeps the value it had at
            // construction.
            Version = Application.version;
            EventVersion = eventVersion;
            var OsName = SystemInfo.operatingSystem;
            var RamSize = SystemInfo.systemMemorySize + "Mb";
            var ScreenResolution = $"{Screen.currentResolution.width}x{Screen.currentResolution.height}";
            var DeviceModel = SystemInfo.deviceModel;
            // Every parenthesis is removed from the finished string, including any in the OS name
            // or the device model.
            VersionString = $"{GameName}/{Version}; {string.Join("; ", OsName, RamSize, ScreenResolution, DeviceModel)}".Replace("(","").Replace(")","");
            PlayerResource = playerResource;
            Resources = resources;
            // The assembly holding IGameEvent is always added at the end, so the sequence has at
            // least one item even when the caller passes an empty one. Passing that assembly
            // yourself lists it twice.
            LogicAssemblies = logicAssemblies.Concat(new [] {typeof(PVBackendLogic.Interfaces.IGameEvent).Assembly});
        }

        public override string ToString()
        {
            return VersionString;
        }
    }
}

/*
 * Names every event and timer class found in the game's logic assemblies, by full type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PVBackendLogic.Interfaces;

namespace PVBackendLogic
{
	public class LogicClassDirectory
	{
		public readonly Dictionary<string, Type> Classes;

		public LogicClassDirectory(IEnumerable<Assembly> logicAssemblies)
		{
			Classes = logicAssemblies.Distinct().SelectMany(a => a.GetTypes())
				.Where(t => !t.IsAbstract && (typeof(IGameEvent).IsAssignableFrom(t) || typeof(IPlayerEvent).IsAssignableFrom(t) || typeof(IGameTimer).IsAssignableFrom(t)))
				.ToDictionary(t => t.FullName);
		}
	}
}

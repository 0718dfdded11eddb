/*
 * Names one resource of a game version: its name, the type its JSON maps to, and its version.
 */
using System;

namespace PVBackendLogic
{
	public class ResourceVersion
	{
		public string Name;
		public Type ResourceType;
		public string Version;
	}
}

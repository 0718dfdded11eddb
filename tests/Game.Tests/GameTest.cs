using System;
using System.IO;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test starts the engine stand-in afresh, with its own empty persistent data folder.
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Host.Reset();
            Host.Echo = false;
            Host.DataFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
            Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            Host.Reset();
            Directory.Delete(Host.PersistentDataPath, true);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MidaVel.PopupMediator;
using StandIn;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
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
            // MainApplication keeps "loaded" and the actions waiting for it in statics: a new boot starts without them.
            typeof(MainApplication).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            ((HashSet<Action>)typeof(MainApplication).GetField("listeners", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            // PopupMediator is static too, and the reset took its scene-change handler, which drops the popups of old scenes.
            var mediator = typeof(PopupMediator).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            if (mediator != null)
                SceneManager.activeSceneChanged += (UnityAction<Scene, Scene>)Delegate.CreateDelegate(typeof(UnityAction<Scene, Scene>), mediator, "SceneManager_activeSceneChanged");
        }

        public void Dispose()
        {
            Host.Reset();
            Directory.Delete(Host.PersistentDataPath, true);
        }
    }
}

using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

// The engine stand-in holds one world per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts the game as the host does, on a data folder of its own.
    /// </summary>
    public abstract class HostTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "museum-test-" + Guid.NewGuid().ToString("N"));

        protected DataManager Data { get { return DataManager.Instance; } }

        /// <summary>A start on the data folder, with that many seconds of frames.</summary>
        protected GameReference Start(float seconds = 1f)
        {
            GameReference reference = Scene.Start(DataPath);
            EngineHost.RunSeconds(seconds);
            return reference;
        }

        /// <summary>A start on the save of a player who has seen the opening.</summary>
        protected GameReference StartReturning(float seconds = 1f)
        {
            Start(0f);
            Data.Game.TutorialId.Value = 1;
            Scene.Quit();
            return Start(seconds);
        }

        protected object Tap(string tap) { return Scene.Tap(tap); }

        public void Dispose()
        {
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}

using System;
using System.Globalization;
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

        /// <summary>A returning player's start, running, on a save that the seed set up before it.</summary>
        protected GameReference StartSeeded(Action seed)
        {
            StartReturning(0f);
            seed();
            Scene.Quit();
            GameReference game = Start(0f);
            Tap("GameControl.ResumeAll");
            return game;
        }

        /// <summary>The screen point `X,Y` (for a tap's `@X,Y`) where the main camera shows that position.</summary>
        protected static string ScreenPoint(Vector3 position)
        {
            Camera camera = Camera.main;
            float h = camera.orthographicSize, w = h * Screen.width / Screen.height;
            Vector3 p = position - camera.transform.position;
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", (p.x / w + 1f) * 0.5f * Screen.width, (p.y / h + 1f) * 0.5f * Screen.height);
        }

        /// <summary>The screen point of the edit panel's button of that kind that matches (a display's or a floor door's).</summary>
        protected static string EditButtonPoint<T>(Func<T, bool> which) where T : Component
        {
            foreach (T button in GameReference.Instance.SelectDialog.BtnContainer.GetComponentsInChildren<T>())
            {
                if (which(button)) return ScreenPoint(button.transform.position);
            }
            throw new InvalidOperationException("no such button in the edit panel");
        }

        protected object Tap(string tap) { return Scene.Tap(tap); }

        public void Dispose()
        {
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: `--data DIR --seconds N [tap]...`, each tap `Type[@Name].Method[=arg,...][@X,Y]`,
    /// `@X,Y` or `key:Name` (Scene.Tap). Builds the scene, runs the frames, delivers each tap with a
    /// second of frames after it, then quits so the game saves.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = null;
            float seconds = 0f;
            var taps = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--seconds" && i + 1 < args.Length) seconds = float.Parse(args[++i], CultureInfo.InvariantCulture);
                else taps.Add(args[i]);
            }
            if (data == null)
            {
                Console.Error.WriteLine("usage: --data DIR --seconds N [Type[@Name].Method[=arg,...][@X,Y] | @X,Y | key:Name]...");
                return 2;
            }

            Scene.Start(data);
            EngineHost.RunSeconds(seconds);
            foreach (var tap in taps) Scene.Tap(tap);
            Scene.Quit();
            return 0;
        }
    }
}

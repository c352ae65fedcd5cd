using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: `--data DIR --seconds N [tap]...`, each tap `Type[@Name].Method[=arg,...][@X,Y]`,
    /// `@X,Y` or `key:Name` (Scene.Tap). Builds the scene, runs the frames, delivers each tap with a
    /// second of frames after it, then quits so the game saves. A `--seconds N` among the taps runs
    /// that many more seconds at its place.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = null;
            // Taps, and the seconds of frames to run at their place (a player who waits).
            var steps = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--seconds" && i + 1 < args.Length) steps.Add(args[i] + " " + args[++i]);
                else steps.Add(args[i]);
            }
            if (data == null)
            {
                Console.Error.WriteLine("usage: --data DIR --seconds N [Type[@Name].Method[=arg,...][@X,Y] | @X,Y | key:Name | --seconds N]...");
                return 2;
            }

            Scene.Start(data);
            foreach (var step in steps)
            {
                if (step.StartsWith("--seconds ")) EngineHost.RunSeconds(float.Parse(step.Substring(10), CultureInfo.InvariantCulture));
                else Scene.Tap(step);
            }
            Scene.Quit();
            return 0;
        }
    }
}

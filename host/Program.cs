using System;

namespace Host
{
    /// <summary>
    /// The start: does the engine's part (scene build, frames, taps, quit) for the game in src/.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("host: nothing to run yet");
            return 0;
        }
    }
}

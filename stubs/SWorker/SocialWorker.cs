// Stand-in for the SocialWorker share plug-in (SWorker): the native share sheet is not here, so a
// share request is logged and kept as the last request.
using UnityEngine;

namespace SWorker
{
    /// <summary>
    /// Share sheet.
    /// </summary>
    public static class SocialWorker
    {
        /// <summary>Text of the last share request (null before any).</summary>
        public static string LastMessage { get; private set; }

        /// <summary>Image path of the last share request (null when none was given).</summary>
        public static string LastImagePath { get; private set; }

        static SocialWorker()
        {
            // A fresh world starts with no share request.
            EngineHost.WorldReset += () => { LastMessage = null; LastImagePath = null; };
        }

        /// <summary>
        /// Opens the share chooser with a message and an optional image file.
        /// </summary>
        public static void CreateChooser(string message, string imagePath)
        {
            LastMessage = message;
            LastImagePath = imagePath;
            Debug.Log(string.Format("SocialWorker: share \"{0}\" image: {1}", message, imagePath ?? "(none)"));
        }
    }
}

// Stand-in for Mivera.WebMediator, the bridge to the browser page (mobile-browser check, screen
// area, consent form, privacy policy, quit): no browser is here, so the screen area is the whole
// Screen, and consent, policy and quit requests are recorded. Quit does not end the process; the
// host ends the run.
using UnityEngine;

namespace Mivera
{
    /// <summary>
    /// Browser bridge.
    /// </summary>
    public static class WebMediator
    {
        /// <summary>
        /// Visible screen area in pixels: Yper is its bottom edge, Height its height.
        /// </summary>
        public class ScreenInfo
        {
            public float Yper;
            public float Height;
        }

        /// <summary>True on a page without the native share and device calls.</summary>
        public static bool no_native;

        /// <summary>True after Install.</summary>
        public static bool IsInstalled { get; private set; }

        /// <summary>Times Quit was asked.</summary>
        public static int QuitCount { get; private set; }

        /// <summary>Times the consent form was asked for.</summary>
        public static int ConsentFormCount { get; private set; }

        static WebMediator()
        {
            EngineHost.WorldReset += () =>
            {
                no_native = false;
                IsInstalled = false;
                QuitCount = 0;
                ConsentFormCount = 0;
            };
        }

        /// <summary>
        /// Connects to the page. Not in a browser here, so the native calls stay on.
        /// </summary>
        public static void Install()
        {
            IsInstalled = true;
            no_native = false;
        }

        /// <summary>
        /// The visible area: the whole screen.
        /// </summary>
        public static ScreenInfo GetScreenInfo()
        {
            ScreenInfo info = new ScreenInfo();
            info.Yper = 0f;
            info.Height = Screen.height;
            return info;
        }

        /// <summary>
        /// Asks to end the app; recorded only.
        /// </summary>
        public static void Quit()
        {
            QuitCount++;
            Debug.Log("WebMediator: quit asked");
        }

        /// <summary>
        /// Opens the ads consent form; recorded only.
        /// </summary>
        public static void SetConsentForm()
        {
            ConsentFormCount++;
            Debug.Log("WebMediator: consent form asked");
        }

        /// <summary>
        /// Address of the privacy policy page; no page is here, so a blank page.
        /// </summary>
        public static string GetPrivacyPolicy()
        {
            return "about:blank";
        }
    }
}

// Stand-in for Mivera's FixUI, the component on the GameControl object that fits the UI to the
// browser's screen: nothing is drawn here, so Init only takes the Screen size it fits to.
using UnityEngine;

namespace Mivera
{
    /// <summary>
    /// Fits the UI to the screen.
    /// </summary>
    public class FixUI : MonoBehaviour
    {
        /// <summary>True after Init.</summary>
        public bool IsInit { get; private set; }

        /// <summary>Screen size fitted to (pixels).</summary>
        public Vector2 ScreenSize { get; private set; }

        /// <summary>
        /// Fits the UI to the current screen.
        /// </summary>
        public void Init()
        {
            ScreenSize = new Vector2(Screen.width, Screen.height);
            IsInit = true;
        }
    }
}

// Stand-in for Mivera's FixUI, the component on the GameControl object that fits the UI to the
// browser's screen: nothing is drawn here, so Init has nothing to fit.
using UnityEngine;

namespace Mivera
{
    /// <summary>
    /// Fits the UI to the screen.
    /// </summary>
    public class FixUI : MonoBehaviour
    {
        /// <summary>
        /// Fits the UI to the current screen.
        /// </summary>
        public void Init()
        {
        }
    }
}

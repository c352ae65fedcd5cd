using UnityEngine;

/// <summary>
/// Pins a world object to the bottom edge of the screen, _offsetY above it (the footer of the dig).
/// </summary>
public class WorldAnchor : MonoBehaviour
{
    [SerializeField] protected float _offsetY = 0f;

    /// <summary>
    /// Places the object now; called again whenever the screen may have changed.
    /// </summary>
    public void Init()
    {
        Camera cam = Camera.main;
        // Without a camera the position set in the scene stays.
        if (cam == null) { return; }

        Vector3 bottom = cam.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, 0f, 0f));
        Vector3 pos = transform.position;
        pos.y = bottom.y + _offsetY;
        transform.position = pos;
    }
}

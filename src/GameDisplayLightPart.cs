/*
 * A light sprite whose colour can be set; its SpriteRenderer is looked up on first use and then
 * cached.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class GameDisplayLightPart : ObjectBase {

    private SpriteRenderer _renderer;

    // refptr
    public SpriteRenderer Renderer {
        get {
            if(_renderer == null)
                _renderer = GetComponent<SpriteRenderer>();
            return _renderer;
        }
    }

    public void UpdateColor(Color clr) {
        Renderer.color = clr;
    }
}

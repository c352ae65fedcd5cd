/*
 * ObjectBase with a SpriteRenderer accessor that looks the component up on first use and caches
 * it; RequireComponent makes sure the component is present.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent( typeof( SpriteRenderer ) )]
public class ObjectRenderer : ObjectBase, IVisible {
    private SpriteRenderer _renderer;

    //--------------------------------------------------
    // Properties
    //--------------------------------------------------

    public SpriteRenderer Renderer
    {
      get {
        if ( this._renderer == null ) {
          this._renderer = this.GetComponent<SpriteRenderer>();
        }
        return this._renderer;
      }
    }
  }

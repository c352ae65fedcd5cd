/*
 * Adds a cached Animator lookup and an OnEnded callback to ObjectBase; AnimEnded passes this
 * instance to OnEnded and does nothing when no listener is attached.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent( typeof( Animator ) )]
public class ObjectAnimator : ObjectBase {
    private Animator _animator;
    public Action<ObjectAnimator> OnEnded;

    //--------------------------------------------------
    // Properties
    //--------------------------------------------------

    public Animator Animator
    {
      get {
        if ( this._animator == null ) {
          this._animator = this.GetComponent<Animator>();
        }
        return this._animator;
      }
    }

    //--------------------------------------------------

    public void AnimEnded()
    {
      if ( OnEnded != null ) {
        OnEnded( this );
      }
    }
  }

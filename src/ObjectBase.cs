/*
 * Base behaviour that initializes once, tracks visibility and can pause everything under it. Awake
 * calls Init. Subclasses call base.Init first and stop when it returns false, so their own setup
 * also runs only once. Show and Hide switch the GameObject's active state and keep Visible in step
 * with it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ObjectBase : MonoBehaviour, IVisible {
    protected bool _isInit;
    protected bool _isRemove;
    protected Behaviour[] _pauseArr;

    //--------------------------------------------------
    // Properties
    //--------------------------------------------------

    public bool IsRemove { get { return this._isRemove; } }

    public bool Visible { get; protected set; }

    //--------------------------------------------------
    // Init
    //--------------------------------------------------

    public virtual bool Init()
    {
      // A second call returns false, so derived Init overrides skip their setup.
      if ( _isInit ) {
        return false;
      }

      this.Visible = true;

      _isInit = true;
      return true;
    }

    /// <summary>Mono弄先のAwake</summary>
    protected virtual void Awake()
    {
      Init();
    }

    //--------------------------------------------------
    // Other
    //--------------------------------------------------

    /// <summary>削除</summary>
    public virtual void Remove()
    {
      _isRemove = true;
      // Destroy takes effect at the end of the frame; IsRemove reports the removal before then.
      Destroy( gameObject );
    }

    /// <summary>表示</summary>
    public virtual void Show( bool isAnim = false )
    {
      gameObject.SetActive( true );
      this.Visible = true;
    }

    /// <summary>非表示</summary>
    public virtual void Hide( bool isAnim = false )
    {
      gameObject.SetActive( false );
      this.Visible = false;
    }

    /// <summary>ポーズ</summary>
    public virtual void Pause()
    {
      if ( this._pauseArr != null ) {
        return;
      }

      // Only Behaviours enabled at pause time are recorded, and this component is one of them.
      // Resume therefore re-enables exactly those, and any that were already off stay disabled.
      this._pauseArr = System.Array.FindAll<Behaviour>( this.GetComponentsInChildren<Behaviour>(), ( obj ) =>
        {
          return obj.enabled;
        } );

      foreach ( var pause in this._pauseArr ) {
        pause.enabled = false;
      }
    }

    /// <summary>再開</summary>
    public virtual void Resume()
    {
      if ( this._pauseArr == null ) {
        return;
      }

      foreach ( var resume in this._pauseArr ) {
        resume.enabled = true;
      }

      this._pauseArr = null;
    }
  }

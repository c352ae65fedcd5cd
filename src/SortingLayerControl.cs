/*
 * Sets the sorting layer and mask interaction on every SpriteRenderer and WorldText under a
 * transform, letting nested controls override each other in Priority order. Separately, it shifts
 * the sortingOrder of child sprites by an offset from recorded base values. The value _Parent
 * means the field is left as it is. InitList records each child SpriteRenderer with its starting
 * order, and AddOrder writes base plus offset from that record.
 */
using UnityEngine;
using System.Collections.Generic;

public class SortingLayerControl : MonoBehaviour {
    protected bool _isInit;

    /// <summary>
    /// Snapshot of child renderers with their original orders, filled by InitList.
    /// </summary>
    protected List<SortingLayerEntity> _etList = new List<SortingLayerEntity>();

    public SortingLayerName SortingLayer = SortingLayerName._Parent;
    public MaskInteraction MaskInteraction = MaskInteraction._Parent;

    public int Priority;

    public void UpdateLayer()
    {
      UpdateLayer( this.transform, this.SortingLayer, this.MaskInteraction );
    }

    public void UpdateLayer( SortingLayerName sortingLayer, MaskInteraction maskIntr = MaskInteraction._Parent )
    {
      this.SortingLayer = sortingLayer;
      this.MaskInteraction = maskIntr;
      UpdateLayer();
    }

    public void InitList( bool isForce = false )
    {
      if ( !isForce && _isInit ) {
        return;
      }

      _isInit = true;

      // 元に戻す
      for ( var i = 0; i < _etList.Count; i++ ) {
        if ( Utils.IsDestroiedObject( _etList[i].Object ) == false ) {
          // Restoring base orders before taking the new snapshot keeps the current offset from
          // becoming the new base: a sprite at base 5 shifted to 15 is reset to 5 and recorded as
          // 5.
          _etList[i].Renderer.sortingOrder = _etList[i].OrderBase;
        }
      }

      _etList.Clear();

      var arr = GetComponentsInChildren<SpriteRenderer>( true );
      for ( int i = 0; i < arr.Length; i++ ) {
        _etList.Add( SortingLayerEntity.Create( arr[i] ) );
      }
    }

    public void AddOrder( int order )
    {
      InitList();

      // Iterating backward lets RemoveAt drop destroyed entries without skipping the next one.
      for ( var i = _etList.Count - 1; 0 <= i; i-- ) {
        if ( Utils.IsDestroiedObject( _etList[i].Object ) == false ) {
          // The offset is not cumulative: AddOrder(3) followed by AddOrder(5) leaves base plus 5.
          _etList[i].Renderer.sortingOrder = _etList[i].OrderBase + order;
        }
        else {
          _etList.RemoveAt( i );
        }
      }
    }

    //--------------------------------------------------
    // 静的クラス
    //--------------------------------------------------

    public static void UpdateLayer( Transform self, SortingLayerName sortingLayer, MaskInteraction maskIntr )
    {
      // The search includes a control on self itself, but inactive children are not searched.
      var scArr = self.GetComponentsInChildren<SortingLayerControl>();
      var scList = new List<SortingLayerControl>( scArr );
      // Ascending Priority. A later application overwrites an earlier one on renderers both reach,
      // so the higher priority wins.
      scList.Sort( ( a, b ) => a.Priority - b.Priority );

      var isSelfApplied = false;
      for ( var i = 0; i < scList.Count; i++ ) {
        if ( scList[i].transform == self ) {
          isSelfApplied = true;
          break;
        }
      }

      for ( var i = 0; i < scList.Count; i++ ) {
        // Without a control on self, the given settings are slotted in as priority 0: with
        // controls at -1 and 2, the order is the -1 control, then self, then the 2 control.
        if ( !isSelfApplied && 0 <= scList[i].Priority ) {
          // プライオリティ0で優先し、自分を処理
          UpdateLayerInner( self, sortingLayer, maskIntr );
          Debug.LogFormat( "SortingLayerControl: {0}(self) ({1})", self.name, 0 );
          isSelfApplied = true;
        }

        UpdateLayerInner( scList[i].transform, scList[i].SortingLayer, scList[i].MaskInteraction );
      }
    }

    protected static void UpdateLayerInner( Transform self, SortingLayerName sortingLayer, MaskInteraction maskIntr )
    {
      // Inactive children are included here, unlike in the control search.
      var arr = self.GetComponentsInChildren<SpriteRenderer>( true );
      for ( int i = 0; i < arr.Length; i++ ) {
        if ( sortingLayer != SortingLayerName._Parent ) {
          arr[i].sortingLayerName = sortingLayer.ToString();
        }

        if ( maskIntr != MaskInteraction._Parent ) {
          arr[i].maskInteraction = (SpriteMaskInteraction)maskIntr;
        }
      }

      // WorldTextのソートを変える
      var arrText = self.GetComponentsInChildren<WorldText>( true );
      for ( int i = 0; i < arrText.Length; i++ ) {
        if ( sortingLayer != SortingLayerName._Parent ) {
          arrText[i].SortingLayer = sortingLayer;
        }

        if ( maskIntr != MaskInteraction._Parent ) {
          arrText[i].MaskInteraction = maskIntr;
        }
      }
    }
  }

  //--------------------------------------------------
  // 各情報
  //--------------------------------------------------

  public class SortingLayerEntity {
    public GameObject Object;
    public SpriteRenderer Renderer;
    public int OrderBase;

    public static SortingLayerEntity Create( SpriteRenderer render )
    {
      var et = new SortingLayerEntity();
      et.Object = render.gameObject;
      et.Renderer = render;
      et.OrderBase = et.Renderer.sortingOrder;

      return et;
    }
  }

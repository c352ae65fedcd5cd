/*
 * Level-based tool stats. The constructor registers Level for saving with a maximum of 14, then
 * ToolMaster fills the stats for the id and level. CreateNext builds the record for another level
 * with the same maximum, and SetData copies stats from another ToolData. OwnLoad and OwnSave read
 * and write under an owner prefix, and after loading the stats are refilled from ToolMaster for
 * the loaded level.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToolData : LevelData<ToolData>, IOwnTargetSave {
    //--------------------------------------------------
    // 初期化系
    //--------------------------------------------------

    protected ToolData( int id, int level )
      : base( level )
    {
      this.InitRelationData( "tool", id );
      this.Level.InitData( "Level", ref this._dtCtl );
      this.Level.Max = 14;
      // The list is created before ToolMaster.SetData so the master can fill it.
      this.ImgPatternDamageList = new List<int>();

      ToolMaster.SetData( this, id, level );
    }

    //--------------------------------------------------
    // Properties
    //--------------------------------------------------

    public BlockDirection Direction;      // 向き
    public int Cost = 1;      // 費用
    public int ImgPattern;     // 画像のパターン
    public List<int> ImgPatternDamageList { get; protected set; }  // パターンのダメージ識別

    //--------------------------------------------------

    public static ToolData Create( int id, int level )
    {
      var dt = new ToolData( id, level );
      return dt;
    }

    protected override LevelData CreateNext( int level )
    {
      var dt = ToolData.Create( this.Id, level );
      dt.Level.Max = this.Level.Max;
      return dt;
    }

    public override void SetData( LevelData targetDt )
    {
      var dt = targetDt as ToolData;
      // base.SetData also receives null when the cast fails; the fields below are then left
      // unchanged.
      base.SetData( dt );

      if ( dt == null ) {
        return;
      }

      this.Direction = dt.Direction;
      this.Cost = dt.Cost;
      this.ImgPattern = dt.ImgPattern;
      this.ImgPatternDamageList.Clear();
      // Copying into this list keeps the two records from sharing one list.
      this.ImgPatternDamageList.AddRange( dt.ImgPatternDamageList.ToArray() );
    }

    //--------------------------------------------------
    // 所有者付きで読み込み
    //--------------------------------------------------
    public void OwnLoad( string fileName, string prefix )
    {
      // The prefix must be set before loading so the keys are read under this owner.
      this.SetPrefix( prefix );
      this._dtCtl.Load( fileName, true );
      ToolMaster.SetData( this, this.Id, this.Level.Value );
    }

    public void OwnLoad( ES2Reader reader, string prefix ) { 
      this.SetPrefix( prefix );
      this._dtCtl.Load( reader, true );
      ToolMaster.SetData( this, this.Id, this.Level.Value );
    }

    public void OwnSave( string fileName, string prefix )
    {
      this.SetPrefix( prefix );
      this._dtCtl.Save( fileName, true );
    }
  }

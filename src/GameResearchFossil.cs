/*
 * Shows one fossil part in the research view, taking its data from a FossilPartData. Create copies
 * a prefab from Resources under the given parent, marks it as a fossil, attaches it to its block
 * group and calls Init(dt, status). That call stores the data, direction and status and then runs
 * the parameterless Init, which hides the "new" marker and draws the sprite and status. The part's
 * sprites, display direction and information type all come from Data.
 */
using UnityEngine;
using DG.Tweening;
using System;

/// <summary>
/// 化石　1個あたりのデータ
/// </summary>
public class GameResearchFossil : GameResearchFossilBase
{
  public FossilPartData Data { get; protected set; }

  /// <summary>
  /// 化石パーツを作る
  /// </summary>
  public static GameResearchFossil Create(FossilPartData dt, ResearchFossilStatus status, GameBlockGroup group, Transform parent)
  {
    // Resources.Load returns Object, so the result is cast to GameObject before GetComponent is
    // called.
    var obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/World/GameResearchFossilPrefab"), parent.transform);

    var script = obj.GetComponent<GameResearchFossil>();
    script.Type = ResearchPartType.FOSSIL;
    script.Parent = group;
    script.Init(dt, status);

    return script;
  }

  public override bool Init()
  {
    // Without data, Init fails before the base setup runs, so Init(dt, status) is the usable entry
    // point.
    if (Data == null) return false;
    if (!base.Init()) return false;

    if (_newRdr != null)
    {
      _newRdr.Hide(false);
    }

    UpdateTexture();
    UpdateStatus(_status);

    return true;
  }

  public bool Init(FossilPartData dt, ResearchFossilStatus status)
  {
    Data = dt;
    // The part's block direction is copied from the data when Init is called, not read live.
    Direction = Data.Direction;
    _status = status;

    return Init();
  }

  public override int FossilId
  {
    get
    {
      // Returns 0 when no data has been set. FossilPartId does the same.
      return Data != null ? Data.FossilId : 0;
    }
  }

  public int FossilPartId
  {
    get
    {
      return Data != null ? Data.Id : 0;
    }
  }

  protected override Sprite GetPartSprite()
  {
    return Data.GetPartSprite();
  }

  protected override Sprite GetDigSprite()
  {
    return Data.GetDigSprite();
  }

  protected override DisplayDirection GetDisplayDirection()
  {
    // Display direction comes from the parent fossil's data, not from this part's own Direction.
    return Data.Parent.Direction;
  }

  /// <summary>
  /// The setter writes into Data.Info, so the change lives on the data object rather than on this
  /// component.
  /// </summary>
  protected override InformationType InfoType { get { return Data.Info.Type; } set { Data.Info.Type = value; } }
}

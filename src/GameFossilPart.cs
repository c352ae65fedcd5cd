/*
 * One sprite piece of an assembled fossil: GameFossil hands it a FossilPartData, and it is visible
 * only while that record exists and is marked owned.
 */
using UnityEngine;

/// <summary>
/// 化石パーツ
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class GameFossilPart : ObjectBase
{
    [Space(10f)]
    [SerializeField] protected int _partId;

    public int OrderDef;

    protected FossilPartData _dt = null;

        

    //--------------------------------------
    // プロパティ
    //--------------------------------------
    public int PartId { get { return _partId; } }
    public FossilPartData Data { get { return _dt; } }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns></returns>
    public override bool Init()
    {
        if(!base.Init()) return false;
        SpriteRenderer rdr = GetComponent<SpriteRenderer>();
        // OrderDef keeps the authored sorting order before the renderer is raised by 100, e.g. an
        // order of 5 becomes 105 with OrderDef 5.
        OrderDef = rdr.sortingOrder;
        rdr.sortingOrder += 100;
        return true;
    }

    public void InitEditor(int partId)
    {
        _partId = partId;
    }

    /// <summary>
    /// 化石パーツの化石パーツデータを元に初期化
    /// </summary>
    /// <param name="dt"></param>
    public void Init(FossilPartData dt)
    {
        _dt = dt;
        UpdateView();
    }

    /// <summary>
    /// データにもとづく表示更新
    /// </summary>
    public void UpdateView()
    {
        // A part with no record, such as an id the fossil data lacks, stays hidden.
        if(_dt == null) {
            Hide(false);
            return;
        }
        if(_dt.IsOwn) {
            Show(false);
        } else {
            Hide(false);
        }
    }
}

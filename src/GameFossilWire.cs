/*
 * A wire drawn for one fossil part. Its ParentWire link lets GameFossil reveal a chain of wires up
 * to a root, and a wire with no parent counts as a root.
 */
using UnityEngine;

/// <summary>
/// 化石のワイヤー
/// </summary>
public class GameFossilWire : ObjectRenderer
{
    [SerializeField] protected int _partId;
    [SerializeField] protected GameFossilWire _parentWire;

    public int OrderDef;

    public int PartId { get { return _partId; } }
    public GameFossilWire ParentWire { get { return _parentWire; } }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <returns></returns>
    public override bool Init()
    {
        if(!base.Init()) return false;
        // OrderDef keeps the authored sorting order before the +100 raise, as GameFossilPart does.
        OrderDef = Renderer.sortingOrder;
        
        Renderer.sortingOrder += 100;
        return true;
    }

    public void InitEditor(int partId)
    {
        _partId = partId;
    }
}

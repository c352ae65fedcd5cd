using System.Collections.Generic;

/// <summary>
/// Per-room registry of IMuseumOrder objects. UpdateOrder sorts them back to front and hands out
/// consecutive sorting orders from BaseOrder up.
/// </summary>
public class MuseumOrder
{
    /// <summary>
    /// First order handed out; GameMuseumRoom adds its floor band (10000 per floor) at Init.
    /// </summary>
    public int BaseOrder = 0;

    protected int _rowHeight = 1;
    protected List<IMuseumOrder> _list = new List<IMuseumOrder>();

    /// <summary>
    /// rowHeight groups heights into rows of that many units, so two visitors walking side by side
    /// keep their order by InstanceId instead of swapping on every small step; GameMuseumRoom uses
    /// 3. Values below 1 count as 1.
    /// </summary>
    public MuseumOrder(int rowHeight)
    {
        _rowHeight = System.Math.Max(rowHeight, 1);
    }

    public void Register(IMuseumOrder target)
    {
        // Registering twice is ignored, so one object never takes two places.
        if (_list.Contains(target)) { return; }
        _list.Add(target);
    }

    public void Unregister(IMuseumOrder target)
    {
        _list.Remove(target);
    }

    public void UpdateOrder()
    {
        List<IMuseumOrder> list = _list.FindAll((target) => { return target.OrderEnable; });

        // Higher rows are farther back and come first; within a row the lower InstanceId comes
        // first.
        list.Sort((a, b) =>
        {
            int rowA = UnityEngine.Mathf.FloorToInt(a.OrderValue / (float)_rowHeight);
            int rowB = UnityEngine.Mathf.FloorToInt(b.OrderValue / (float)_rowHeight);
            if (rowA != rowB) { return rowB - rowA; }
            return a.InstanceId.CompareTo(b.InstanceId);
        });

        int order = BaseOrder;
        for (int i = 0; i < list.Count; i++)
        {
            order = list[i].SetOrder(order);
        }
    }
}

/// <summary>
/// Obstacle counts of one layer of a dig stage. Each count is a range; every read draws a new
/// value inside it, as StageEntity.GoldCnt does.
/// </summary>
public class StageLayerEntity
{
    /// <summary>
    /// Layer index, 0 being the surface.
    /// </summary>
    public int Idx { get; protected set; }

    protected IntValue _rock1Cnt = IntValue.Create(0);
    protected IntValue _rock2Cnt = IntValue.Create(0);
    protected IntValue _block2Cnt = IntValue.Create(0);

    /// <summary>
    /// 岩1の数
    /// </summary>
    public int Rock1Cnt
    {
        get { return Utils.GetRandom(_rock1Cnt.Min, _rock1Cnt.Max); }
    }

    /// <summary>
    /// 岩2の数
    /// </summary>
    public int Rock2Cnt
    {
        get { return Utils.GetRandom(_rock2Cnt.Min, _rock2Cnt.Max); }
    }

    /// <summary>
    /// 硬いブロックの数
    /// </summary>
    public int Block2Cnt
    {
        get { return Utils.GetRandom(_block2Cnt.Min, _block2Cnt.Max); }
    }

    /// <summary>
    /// インスタンス化
    /// </summary>
    public static StageLayerEntity Create(int idx)
    {
        // Every range starts at 0..0, so a layer with no setter call has no obstacles.
        StageLayerEntity et = new StageLayerEntity();
        et.Idx = idx;
        SetRange(et._rock1Cnt, 0, 0);
        SetRange(et._rock2Cnt, 0, 0);
        SetRange(et._block2Cnt, 0, 0);
        return et;
    }

    public void SetRock1(int min, int max)
    {
        SetRange(_rock1Cnt, min, max);
    }

    public void SetRock2(int min, int max)
    {
        SetRange(_rock2Cnt, min, max);
    }

    public void SetBlock2(int min, int max)
    {
        SetRange(_block2Cnt, min, max);
    }

    protected static void SetRange(IntValue value, int min, int max)
    {
        value.Min = min;
        value.Max = max;
    }
}

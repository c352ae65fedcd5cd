/// <summary>
/// An object whose sorting order its room's MuseumOrder hands out, back to front by height.
/// GameMuseumOrder is the reference implementation; GamePerson and GameCleaner implement it too.
/// </summary>
public interface IMuseumOrder
{
    /// <summary>
    /// Height used for sorting: a higher value stands farther back and gets a lower order.
    /// </summary>
    int OrderValue { get; }

    /// <summary>
    /// Breaks ties between equal heights so the order stays stable from one update to the next.
    /// </summary>
    int InstanceId { get; }

    /// <summary>
    /// A disabled object keeps its registration but is skipped by MuseumOrder.UpdateOrder.
    /// </summary>
    bool OrderEnable { get; set; }

    /// <summary>
    /// Takes order and returns the next free order after the slots it used.
    /// </summary>
    int SetOrder(int order);
}

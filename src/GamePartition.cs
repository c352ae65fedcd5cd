using UnityEngine;

/// <summary>
/// A partition piece inside a GameMuseumRoom. MuseumMaster.SetPartition shows it while it is
/// closed and hides it once it opens.
/// </summary>
public class GamePartition : ObjectBase
{
    /// <summary>
    /// Partition number inside its room; MuseumMaster.SetPartition reads which display opens it
    /// from this number.
    /// </summary>
    public int Id = 1;

    /// <summary>
    /// 所属する部屋
    /// </summary>
    public GameMuseumRoom JoinedRoom { get; protected set; }

    public bool Init(GameMuseumRoom room)
    {
        JoinedRoom = room;
        return Init();
    }

    /// <summary>
    /// Returns false until Init(GameMuseumRoom) has set the room, as GameMuseumRoom itself does.
    /// </summary>
    public override bool Init()
    {
        if (JoinedRoom == null) { return false; }
        return base.Init();
    }
}

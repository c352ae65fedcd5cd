/// <summary>
/// Something that writes walls and tags into a GameTileControl grid each time the grid is
/// rebuilt (GameTileControl.UpdatePart). GameMuseumRoom writes its room table, GameStand its
/// stand walls.
/// </summary>
public interface ITilePart
{
    /// <summary>
    /// A disabled part is skipped by the rebuild.
    /// </summary>
    bool TilePartEnable { get; }

    /// <summary>
    /// Writes into the freshly rebuilt grid.
    /// </summary>
    void SetTilePart();
}

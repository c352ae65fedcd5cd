/// <summary>
/// BGM played by SoundManager.PlayBgm.
/// </summary>
public enum BgmType
{
    Openning,
    Game,
    Research,
    Ending,
}

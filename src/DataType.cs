/// <summary>
/// Which store DataManager loads and saves: the device or the cloud copy.
/// </summary>
public enum DataType
{
    BASE,
    CLOUD,
}

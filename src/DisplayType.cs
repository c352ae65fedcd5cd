/// <summary>
/// Where a GameDisplay is shown: in the museum or in the status dialog.
/// </summary>
public enum DisplayType
{
    MUSEUM,
    STATUS,
}

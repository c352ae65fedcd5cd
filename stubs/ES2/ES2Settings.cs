// Stand-in for Easy Save 2 (ES2): the settings of a file access (only the file name is used).

/// <summary>
/// File settings of an ES2 reader or writer.
/// </summary>
public class ES2Settings
{
    /// <summary>File name in the data folder.</summary>
    public string fileName;

    public ES2Settings(string fileName)
    {
        this.fileName = fileName;
    }
}

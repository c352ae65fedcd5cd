// Stand-in for Easy Save 2 (ES2): writes tagged values; Save() stores them in the file, keeping the
// file's other tags and replacing those of the same name, as Easy Save does.
using System;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// Writer of a file's tags.
/// </summary>
public class ES2Writer : IDisposable
{
    private JsonObject _tags = new JsonObject();
    private string _fileName;

    /// <summary>
    /// Writer for the file of the settings.
    /// </summary>
    public static ES2Writer Create(ES2Settings settings)
    {
        var writer = new ES2Writer();
        writer._fileName = settings.fileName;
        return writer;
    }

    /// <summary>
    /// Sets the value of a tag (stored on Save).
    /// </summary>
    public void Write<T>(T value, string tag)
    {
        _tags[tag] = JsonSerializer.SerializeToNode(value);
    }

    /// <summary>
    /// Stores the written tags in the file.
    /// </summary>
    public void Save()
    {
        JsonObject file = ES2.ReadTags(_fileName);
        foreach (var pair in _tags)
        {
            file[pair.Key] = pair.Value == null ? null : pair.Value.DeepClone();
        }
        ES2.WriteTags(_fileName, file);
    }

    public void Dispose()
    {
        _tags = null;
    }
}

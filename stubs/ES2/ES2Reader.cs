// Stand-in for Easy Save 2 (ES2): reads tagged values from a file that ES2Writer wrote.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// Reader of a saved file's tags.
/// </summary>
public class ES2Reader : IDisposable
{
    private JsonObject _tags;
    private string _fileName;

    /// <summary>
    /// Opens the file of the settings and reads its tags.
    /// </summary>
    public static ES2Reader Create(ES2Settings settings)
    {
        var reader = new ES2Reader();
        reader._fileName = settings.fileName;
        reader._tags = ES2.ReadTags(settings.fileName);
        return reader;
    }

    /// <summary>
    /// Whether the file holds the tag.
    /// </summary>
    public bool TagExists(string tag)
    {
        return _tags.ContainsKey(tag);
    }

    /// <summary>
    /// Value of the tag, converted back to T. A missing tag throws, as in Easy Save.
    /// </summary>
    public T Read<T>(string tag)
    {
        JsonNode node;
        if (!_tags.TryGetPropertyValue(tag, out node))
        {
            throw new KeyNotFoundException(string.Format("ES2: tag '{0}' does not exist in '{1}'", tag, _fileName));
        }
        if (node == null) { return default(T); }
        return node.Deserialize<T>();
    }

    public void Dispose()
    {
        _tags = null;
    }
}

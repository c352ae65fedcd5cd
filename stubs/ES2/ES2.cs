// Stand-in for Easy Save 2 (ES2): files kept in Application.persistentDataPath under the given
// name. Own format: a JSON object of tag -> value, written by ES2Writer and read by ES2Reader.
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
/// Easy Save 2 file access.
/// </summary>
public static class ES2
{
    /// <summary>
    /// Whether the file exists in the data folder.
    /// </summary>
    public static bool Exists(string fileName)
    {
        return File.Exists(GetPath(fileName));
    }

    /// <summary>
    /// The file's raw bytes.
    /// </summary>
    public static byte[] LoadRaw(string fileName)
    {
        return File.ReadAllBytes(GetPath(fileName));
    }

    /// <summary>
    /// Full path of a file name in the data folder.
    /// </summary>
    internal static string GetPath(string fileName)
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }

    /// <summary>
    /// The file's tags (empty when the file does not exist).
    /// </summary>
    internal static JsonObject ReadTags(string fileName)
    {
        string path = GetPath(fileName);
        if (!File.Exists(path)) { return new JsonObject(); }
        return JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? new JsonObject();
    }

    /// <summary>
    /// Writes the tags as the file.
    /// </summary>
    internal static void WriteTags(string fileName, JsonObject tags)
    {
        string path = GetPath(fileName);
        string dir = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(dir)) { Directory.CreateDirectory(dir); }
        File.WriteAllText(path, tags.ToJsonString());
    }
}

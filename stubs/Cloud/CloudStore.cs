// Stand-in for the cloud save and sign-in service behind CloudManager: no cloud is here, so sign-in
// always succeeds as one local user and the named blobs are files in a subfolder of the data folder
// (Application.persistentDataPath/cloud).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Cloud store of named text blobs for the signed-in user.
/// </summary>
public static class CloudStore
{
    /// <summary>Subfolder of the data folder holding the blobs.</summary>
    const string FOLDER = "cloud";

    /// <summary>Whether the one local user is signed in.</summary>
    static bool _isSignedIn;

    static CloudStore()
    {
        // A fresh world starts signed out; the blobs stay in the data folder.
        EngineHost.WorldReset += () => { _isSignedIn = false; };
    }

    /// <summary>
    /// Signs in; onComplete(isSuccess, errStr).
    /// </summary>
    public static void SignIn(Action<bool, string> onComplete)
    {
        _isSignedIn = true;
        if (onComplete != null) { onComplete(true, string.Empty); }
    }

    /// <summary>
    /// Signs out.
    /// </summary>
    public static void SignOut()
    {
        _isSignedIn = false;
    }

    /// <summary>
    /// Writes a blob; returns an error text, or null on success.
    /// </summary>
    public static string Save(string name, string data)
    {
        if (!_isSignedIn) { return "not signed in"; }
        Directory.CreateDirectory(GetFolder());
        File.WriteAllText(GetPath(name), data ?? string.Empty);
        return null;
    }

    /// <summary>
    /// Reads a blob into data (null when it does not exist); returns an error text, or null on success.
    /// </summary>
    public static string Load(string name, out string data)
    {
        data = null;
        if (!_isSignedIn) { return "not signed in"; }
        string path = GetPath(name);
        if (File.Exists(path)) { data = File.ReadAllText(path); }
        return null;
    }

    /// <summary>
    /// Deletes a blob; false when signed out or it does not exist.
    /// </summary>
    public static bool Delete(string name)
    {
        if (!_isSignedIn) { return false; }
        string path = GetPath(name);
        if (!File.Exists(path)) { return false; }
        File.Delete(path);
        return true;
    }

    /// <summary>
    /// Names of the stored blobs (empty when signed out).
    /// </summary>
    public static List<string> List()
    {
        List<string> list = new List<string>();
        if (!_isSignedIn || !Directory.Exists(GetFolder())) { return list; }
        foreach (string path in Directory.GetFiles(GetFolder()))
        {
            list.Add(Path.GetFileName(path));
        }
        list.Sort(StringComparer.Ordinal);
        return list;
    }

    static string GetFolder()
    {
        return Path.Combine(Application.persistentDataPath, FOLDER);
    }

    static string GetPath(string name)
    {
        return Path.Combine(GetFolder(), name);
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cloud backup: sign-in and the named save blobs of the signed-in player.
/// </summary>
public class CloudManager : Singleton<CloudManager>
{
    /// <summary>
    /// Signs in; onComplete(isSuccess, errStr).
    /// </summary>
    public void SignIn(Action<bool, string> onComplete)
    {
        CloudStore.SignIn((isSuccess, errStr) =>
        {
            if (onComplete != null) { onComplete(isSuccess, errStr); }
        });
    }

    /// <summary>
    /// Signs out; onComplete when done.
    /// </summary>
    public void SignOut(Action onComplete)
    {
        CloudStore.SignOut();
        if (onComplete != null) { onComplete(); }
    }

    /// <summary>
    /// Stores data under name; onComplete(isSuccess, errStr).
    /// </summary>
    public void SaveData(string name, string data, Action<bool, string> onComplete)
    {
        string errStr = CloudStore.Save(name, data);
        if (onComplete != null) { onComplete(errStr == null, errStr ?? string.Empty); }
    }

    /// <summary>
    /// Reads the data stored under name; onComplete(isSuccess, dataStr, errStr). A successful load of
    /// a name that was never stored gives an empty string.
    /// </summary>
    public void LoadData(string name, Action<bool, string, string> onComplete)
    {
        string dataStr;
        string errStr = CloudStore.Load(name, out dataStr);
        if (onComplete != null) { onComplete(errStr == null, dataStr ?? string.Empty, errStr ?? string.Empty); }
    }

    /// <summary>
    /// Deletes the data stored under name; onComplete(isSuccess).
    /// </summary>
    public void DeleteData(string name, Action<bool> onComplete)
    {
        bool isSuccess = CloudStore.Delete(name);
        if (onComplete != null) { onComplete(isSuccess); }
    }

    /// <summary>
    /// Logs the names stored in the cloud (developer panel).
    /// </summary>
    public void GetDataList()
    {
        List<string> list = CloudStore.List();
        Debug.LogFormat("CloudManager: {0} data: {1}", list.Count, string.Join(", ", list));
    }
}

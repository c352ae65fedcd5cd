using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Prefs access of the saved values. It hands on to PlayerPrefs as they are (no cipher); while
/// DataManager.DataType is CLOUD it reads and writes DataManager's cloud store instead, so the
/// records fill or read the cloud copy of the save.
/// </summary>
public static class EncPlayerPrefs
{
	/// <summary>
	/// The cloud store, or null while the device prefs are in use.
	/// </summary>
	private static Dictionary<string, string> CloudStore
	{
		get
		{
			DataManager dm = DataManager.Instance;
			return dm.DataType == DataType.CLOUD ? dm.CloudPrefs : null;
		}
	}

	public static int GetInt(string key, int defaultValue)
	{
		var store = CloudStore;
		if (store == null) return PlayerPrefs.GetInt(key, defaultValue);
		string str;
		int value;
		if (store.TryGetValue(key, out str) && int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) return value;
		return defaultValue;
	}

	public static void SetInt(string key, int value)
	{
		var store = CloudStore;
		if (store == null) { PlayerPrefs.SetInt(key, value); return; }
		store[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public static float GetFloat(string key, float defaultValue)
	{
		var store = CloudStore;
		if (store == null) return PlayerPrefs.GetFloat(key, defaultValue);
		string str;
		float value;
		if (store.TryGetValue(key, out str) && float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return value;
		return defaultValue;
	}

	public static void SetFloat(string key, float value)
	{
		var store = CloudStore;
		if (store == null) { PlayerPrefs.SetFloat(key, value); return; }
		store[key] = value.ToString("R", CultureInfo.InvariantCulture);
	}

	public static string GetString(string key, string defaultValue)
	{
		var store = CloudStore;
		if (store == null) return PlayerPrefs.GetString(key, defaultValue);
		string str;
		if (store.TryGetValue(key, out str)) return str;
		return defaultValue;
	}

	public static void SetString(string key, string value)
	{
		var store = CloudStore;
		if (store == null) { PlayerPrefs.SetString(key, value); return; }
		store[key] = value;
	}
}

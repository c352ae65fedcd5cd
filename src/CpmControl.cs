using System;
using System.Collections.Generic;

/// <summary>
/// Coins per minute: the gold taken from visitors during the last minute. Runtime only, not saved.
/// </summary>
public class CpmControl
{
	protected const double SPAN_SEC = 60.0;

	protected List<KeyValuePair<DateTime, int>> _goldList = new List<KeyValuePair<DateTime, int>>();

	protected CpmControl()
	{
	}

	/// <summary>
	/// 生成
	/// </summary>
	public static CpmControl Create()
	{
		return new CpmControl();
	}

	/// <summary>
	/// Adds gold taken now and drops what is older than a minute.
	/// </summary>
	public void Add(int gold)
	{
		DateTime now = DateTime.UtcNow;
		_goldList.Add(new KeyValuePair<DateTime, int>(now, gold));
		while (0 < _goldList.Count && SPAN_SEC < (now - _goldList[0].Key).TotalSeconds)
		{
			_goldList.RemoveAt(0);
		}
	}
}

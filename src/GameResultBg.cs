/*
 * Scrolls a repeating background horizontally from a distance value.
 */
using UnityEngine;

public class GameResultBg : ObjectBase
{
	[SerializeField]
	public float _distance = 0f;

	[SerializeField]
	public float Size = 320f;
	[SerializeField]
	public float Rate = 1f;

	public override bool Init()
	{
		if(!base.Init()) { return false; }

		return true;
	}

	public void UpdateView(float distance)
	{
		// 距離更新
		_distance = distance;

		// 移動表示
		float point = -_distance * Rate;
		// Example with Size 320 and Rate 1: a distance of 500 gives -500 % 320 = -180, so X is
		// -350. A Size of zero or less skips the wrap.
		if(0f < Size)
		{
			point %= Size;
		}
		transform.LocalPositionX(point - 170f);
	}
}

using UnityEngine;
using DG.Tweening;

/// <summary>
/// マスターマネージャ
/// </summary>
public class CollectionMaster : MonoBehaviour
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CollectionMaster()
	{
	}
}

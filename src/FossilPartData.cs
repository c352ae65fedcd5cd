using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// 化石パーツ情報
/// </summary>
public class FossilPartData : InfoData
{
	/// <summary>
	/// 親
	/// </summary>
	public FossilData Parent { get; protected set; }

	/// <summary>
	/// 名前
	/// </summary>
	public string Name = string.Empty;

	/// <summary>
	/// 表示位置
	/// </summary>
	public Vector3 OffsetPosition { get; protected set; }

	/// <summary>
	/// ディレクション
	/// </summary>
	public BlockDirection _direction = BlockDirection.Create(0);

	/// <summary>
	/// ディレクション
	/// </summary>
	public BlockDirection Direction
	{
		get { return _direction; }
	}

	/// <summary>
	/// パターン
	/// </summary>
	protected BlockPattern _pattern = BlockPattern.PATTERN_11;

	/// <summary>
	/// パターン
	/// </summary>
	public BlockPattern Pattern
	{
		get { return _pattern; }
	}

	/// <summary>
	/// レア度
	/// </summary>
	public int Rare;

	/// <summary>
	/// 所持フラグ
	/// </summary>
	public bool IsOwn;

	/// <summary>
	/// 化石のID
	/// </summary>
	public int FossilId
	{
		get { return Parent != null ? Parent.Id : 0; }
	}

	/// <summary>
	/// 生成
	/// </summary>
	public static FossilPartData Create(int id, FossilData parent)
	{
		// Vector2.zero converts implicitly to a Vector3 with z 0.
		return new FossilPartData()
		{
			Id = id,
			Parent = parent,
			OffsetPosition = Vector2.zero
		};
	}

	/// <summary>
	/// データの設定
	/// </summary>
	public void SetData(string name, int rare, Vector3 offsetPos, BlockPattern pattern)
	{
		Name = name;
		Rare = rare;
		OffsetPosition = offsetPos;
		_pattern = pattern;
		// The direction is always derived from the pattern, so setting _direction directly gets
		// overwritten on the next SetData.
		_direction = FossilPartMaster.GetDirection(_pattern);
	}

	/// <summary>
	/// パーツ画像の取得
	/// </summary>
	public static Sprite GetPartSprite(int fossilId, int partId)
	{
		var atlas = GameResource.Instance.Fossil1Atlas;
		// Sprite names pad the part id to two digits: fossil 3, part 7 gives "game_fossil_3_07".
		string name = string.Format("game_fossil_{0}_{1:00}", fossilId, partId);
		return atlas.GetSprite(name);
	}

	/// <summary>
	/// 化石パーツのダグ後画像の取得
	/// </summary>
	public static Sprite GetDigSprite(int fossilId, int partId)
	{
		var atlas = GameResource.Instance.Fossil1Atlas;
		string name = string.Format("game_fossil_{0}_{1:00}_dig", fossilId, partId);
		return atlas.GetSprite(name);
	}

	/// <summary>
	/// 標本の画像取得
	/// </summary>
	public static Sprite GetPieceSprite(int fossilId, int pieceId)
	{
		var atlas = GameResource.Instance.Fossil1Atlas;
		string name = string.Format("game_fossil_{0}_piece_{1:00}", fossilId, pieceId);
		return atlas.GetSprite(name);
	}

	/// <summary>
	/// パーツ画像の取得
	/// </summary>
	public Sprite GetPartSprite()
	{
		// Parent must be set; FossilId guards for null but these instance helpers do not.
		return GetPartSprite(Parent.Id, Id);
	}

	/// <summary>
	/// 化石パーツのダグ後画像の取得
	/// </summary>
	public Sprite GetDigSprite()
	{
		return GetDigSprite(Parent.Id, Id);
	}
}

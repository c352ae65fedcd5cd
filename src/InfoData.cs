/// <summary>
/// Saved record with a badge (Info) and a release flag. SetPrefix moves its keys under an owner's
/// key root when it is saved inside another record (IOwnTargetSave).
/// </summary>
public abstract class InfoData : Data
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected InfoData()
	{
		Info = new Information();
	}

	/// <summary>
	/// 情報
	/// </summary>
	public virtual Information Info { get; protected set; }

	/// <summary>
	/// リリースフラグ (records without a lock are released)
	/// </summary>
	public virtual bool IsRelease
	{
		get { return true; }
	}

	/// <summary>
	/// Sets the key root; isPrefixId false leaves the record's own Id out of its keys.
	/// </summary>
	protected void SetPrefix(string prefix, bool isPrefixId = true)
	{
		_prefix = prefix;
		IsPrefixId = isPrefixId;
	}
}

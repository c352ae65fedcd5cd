/// <summary>
/// Record whose save file SecurityControlData watches (SecurityId match or file hash).
/// </summary>
public interface ISecurityData
{
	/// <summary>
	/// Key root (true) or ES2 file name (false) of the record.
	/// </summary>
	string GetFileName(bool isPrefs);

	/// <summary>
	/// Id that must match SecurityControlData.SecurityId.
	/// </summary>
	IntValue SecurityId { get; }
}

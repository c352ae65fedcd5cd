/// <summary>
/// What a saved value needs from its owner to build its storage key.
/// </summary>
public interface IVarId
{
	/// <summary>
	/// Id of the owner (shown in the load and save logs).
	/// </summary>
	int Id { get; }

	/// <summary>
	/// Full storage key of one of the owner's values.
	/// </summary>
	string CreateVarId(string key);
}

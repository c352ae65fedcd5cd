/// <summary>
/// Record that DataManager loads and saves on its own (top level, own key root and file).
/// </summary>
public interface ISave
{
	void Load();
	void Save();
}

/// <summary>
/// Badge state of an InfoData (new item, updated item, nothing).
/// </summary>
public class Information
{
	/// <summary>
	/// 情報タイプ
	/// </summary>
	public InformationType Type { get; set; } = InformationType.NONE;

	/// <summary>
	/// The stronger of two badges: NEW over UPDATE over NONE.
	/// </summary>
	public static InformationType Merge(InformationType a, InformationType b)
	{
		if (a == InformationType.NEW || b == InformationType.NEW) return InformationType.NEW;
		if (a == InformationType.UPDATE || b == InformationType.UPDATE) return InformationType.UPDATE;
		return InformationType.NONE;
	}
}

/// <summary>
/// Record held inside an owning entry (OwnData, CollectionData) and saved under that entry's key root.
/// </summary>
public interface IOwnTargetSave
{
	void OwnLoad(string fileName, string prefix);
	void OwnLoad(ES2Reader reader, string prefix);
	void OwnSave(string fileName, string prefix);
}

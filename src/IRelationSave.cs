/// <summary>
/// Record that is loaded and saved by its parent, under the parent's key root.
/// </summary>
public interface IRelationSave
{
	void RelationLoad(string fileName);
	void RelationLoad(ES2Reader reader);
	void RelationSave(string fileName);
}

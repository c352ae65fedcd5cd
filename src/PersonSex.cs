/// <summary>
/// Sex of a person.
/// </summary>
public enum PersonSex
{
    M,
}

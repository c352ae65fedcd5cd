/// <summary>
/// Dinosaur group of a fossil; the number is the one in the "fossil_group_{n}" text key.
/// </summary>
public enum FossilGroup
{
    NONE,
    THEROPODA,
    ORNITHOPODA,
    THYREOPHORA,
    MARGINOCEPHALIA,
    PTEROSAURIA,
    SAUROPODOMORPHA,
    MARINE_LIFE,
}

/// <summary>
/// Dig power of a tap; the number is the multiplier of the tool cost.
/// </summary>
public enum DamageRate
{
    SINGLE = 1,
    DOBULE = 2,
}

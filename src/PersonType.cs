/// <summary>
/// Kind of person; visitors' numbers are the n of their "Customer{n}_" sprites.
/// </summary>
public enum PersonType
{
    ADULT = 1,
    CHILD = 2,
    OLD = 3,
    DOG,
    CAT,
    PLAYER,
    /// <summary>
    /// The main characters (player id 1, doctor id 2) under the name GameMuseum.CreateDoctor uses.
    /// </summary>
    MAIN = PLAYER,
}

/// <summary>
/// Animal number in the "Animal{n}_" clip names; DOG 1, CAT 2 as their Animal1Tap / Animal2Tap.
/// </summary>
public enum AnimalType
{
    DOG = 1,
    CAT = 2,
}

/// <summary>
/// The kinds of chicken. The server's data uses their numbers.
/// </summary>
public enum ChickenType
{
    WHITE,
    BROWN,
    BLACK,
    GOLDEN
}

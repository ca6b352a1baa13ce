/// <summary>
/// Four directions; the scene uses LEFT for its scrolling texture.
/// </summary>
public enum MovementDirection
{
    UP,
    DOWN,
    LEFT,
    RIGHT
}

/// <summary>
/// Names a vertical direction, and UP and DOWN are its only values.
/// </summary>
public enum MoveDirection
{
    UP,
    DOWN
}

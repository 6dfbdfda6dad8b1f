public enum MoveDirection
{
    UP,
    DOWN,
    LEFT,
    RIGHT
}

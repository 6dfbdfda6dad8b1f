/// <summary>
/// A clue waits in IDLE until its in animation starts it ROTATING, and stays FINAL once turned far
/// enough.
/// </summary>
public enum RotationState
{
    IDLE,
    ROTATING,
    FINAL
}

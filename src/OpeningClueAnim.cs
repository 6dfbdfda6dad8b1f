/// <summary>
/// How a clue of the opening comes in.
/// </summary>
public enum OpeningClueAnim
{
    Scale,
    Shake,
    Scale_Shake,
    Rotate
}

/// <summary>
/// What a tap on a picture hit.
/// </summary>
public enum MatchResult
{
    Wrong,
    Correct,
    AlreadyMatched
}

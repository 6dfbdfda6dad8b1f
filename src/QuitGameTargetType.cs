/// <summary>
/// Where the player goes after paying a heart to leave a level.
/// </summary>
public enum QuitGameTargetType
{
    GoHome,
    GoToList
}

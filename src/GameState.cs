/// <summary>
/// A level starts in Loading; play is only Ready once the page transition has finished.
/// </summary>
public enum GameState
{
    Loading,
    Ready,
    Pause,
    GameOver
}

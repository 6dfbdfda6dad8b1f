/// <summary>
/// Holds one shared AppEventDispatcher, created once and never replaced.
/// </summary>
public static class Reg
{
  public static readonly AppEventDispatcher EventDispatcher = new AppEventDispatcher();
}

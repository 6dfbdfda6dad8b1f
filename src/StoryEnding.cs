using UnityEngine;

public class StoryEnding : Destroyable {
    /// <summary>
    /// Called once the ending has gone; the game continues from here.
    /// </summary>
    public System.Action Completion { get; set; }

    /// <summary>
    /// The base teardown runs before Completion, so the callback sees the ending already destroyed.
    /// </summary>
    protected override void Destroy() {
        base.Destroy();
        if(Completion != null) {
            Completion();
        }
    }
}

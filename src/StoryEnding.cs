using UnityEngine;

public class StoryEnding : Destroyable {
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

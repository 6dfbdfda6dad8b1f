using System;

/// <summary>
/// Dialog context.
/// </summary>
public class DialogContext {

    /// <summary>
    /// Initializes a new instance of the <see cref="DialogContext"/> class.
    /// </summary>
    /// <param name="from">From.</param>
    public DialogContext(string from = null) {
        // Every subclass shown passes null here; the protected setter lets a subclass set From
        // later.
        From = from;
    }

    /// <summary>
    /// Gets where the dialog was opened from.
    /// </summary>
    /// <value>The origin of the dialog.</value>

	public String From {get; protected set; }
	
}

/// <summary>
/// Gift remind dialog context.
/// </summary>
public class GiftRemindDialogContext : DialogContext {

	/// <summary>
	/// Public field, so it can still change after construction.
	/// </summary>
	public bool isShowDesc;

	/// <summary>
	/// From stays null, as in every context in this file.
	/// </summary>
	public GiftRemindDialogContext(bool isShowDesc) : base(null) {
		this.isShowDesc = isShowDesc;
	}
}

/// <summary>
/// Case info dialog context.
/// </summary>
public class CaseInfoDialogContext : DialogContext {

    /// <summary>
    /// Initializes a new instance of the <see cref="CaseInfoDialogContext"/> class.
    /// </summary>
    /// <param name="chapter">Chapter.</param>
    /// <param name="isStart">If set to <c>true</c> is start.</param>
    public CaseInfoDialogContext(int chapter, bool isStart) : base(null) {
        // This overload leaves PlayDelay at 0 and InHouseAdLargeImg null.
        Chapter = chapter;
        IsStart = isStart;
    }

    /// <summary>
    /// This overload leaves InHouseAdLargeImg null.
    /// </summary>
    public CaseInfoDialogContext(int chapter, bool isStart, float playDelay) : base(null) {
        Chapter = chapter;
        IsStart = isStart;
        PlayDelay = playDelay;
    }

    /// <summary>
    /// Only overload that carries an in-house ad; the private setter fixes it after construction.
    /// </summary>
    public CaseInfoDialogContext(int chapter, bool isStart, float playDelay, InHouseAdLargeImg inHouseAdLargeImg) : base(null) {
        Chapter = chapter;
        IsStart = isStart;
        PlayDelay = playDelay;
        InHouseAdLargeImg = inHouseAdLargeImg;
    }

    /// <summary>
    /// Gets the chapter.
    /// </summary>
    /// <value>The chapter.</value>
    public int Chapter {get; private set;}

    /// <summary>
    /// Gets a value indicating whether this instance is start.
    /// </summary>
    /// <value><c>true</c> if this instance is start; otherwise, <c>false</c>.</value>
    public bool IsStart {get; private set;}

    public float PlayDelay {
        get; private set;
    }

    public InHouseAdLargeImg InHouseAdLargeImg {
        get; private set;
    }
}

/// <summary>
/// Failure dialog context.
/// </summary>
public class FailureDialogContext : DialogContext {

    /// <summary>
    /// Gets or sets story identifier.
    /// </summary>
    /// <value>The story identifier.</value>
    public int StoryId {get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="FailureDialogContext"/> class.
    /// </summary>
    public FailureDialogContext() : base(null) {
	}
}

/// <summary>
/// Pause dialog context.
/// </summary>
public class PauseDialogContext : DialogContext {

	/// <summary>
	/// Defaults to false until the opener sets it.
	/// </summary>
	public bool ConsumesHeartIfQuit {
		get;
		set;
	}

    /// <summary>
    /// Initializes a new instance of the <see cref="PauseDialogContext"/> class.
    /// </summary>
    public PauseDialogContext() : base(null) {
	}
}

/// <summary>
/// Quit game dialog context.
/// </summary>
public class QuitGameDialogContext : DialogContext {

    /// <summary>
    /// Gets or sets the target action.
    /// </summary>
    /// <value>The target action.</value>
    public QuitGameTargetType TargetAction {get; set;}

    /// <summary>
    /// Initializes a new instance of the <see cref="QuitGameDialogContext"/> class.
    /// </summary>
    public QuitGameDialogContext() : base(null) {
	}
}

/// <summary>
/// Relive timer dialog context.
/// </summary>
public class ReliveTimerDialogContext : DialogContext {

    /// <summary>
    /// Initializes a new instance of the <see cref="ReliveTimerDialogContext"/> class.
    /// </summary>
    public ReliveTimerDialogContext() : base(null) {
	}
}

/// <summary>
/// Reward dialog context.
/// </summary>
public class RewardDialogContext : DialogContext {

    /// <summary>
    /// Gets or sets coins.
    /// </summary>
    /// <value>The coins.</value>
    public int Coins {get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="RewardDialogContext"/> class.
    /// </summary>
    public RewardDialogContext() : base(null) {
	}
}

/// <summary>
/// Time out dialog context.
/// </summary>
public class TimeOutDialogContext : DialogContext {

    /// <summary>
    /// Initializes a new instance of the <see cref="TimeOutDialogContext"/> class.
    /// </summary>
    /// <param name="chapter">Chapter.</param>
    /// <param name="isStart">If set to <c>true</c> is start.</param>
    public TimeOutDialogContext(int chapter, bool isStart) : base(null) {
        // This overload leaves PlayDelay at 0.
        Chapter = chapter;
        IsStart = isStart;
    }

    public TimeOutDialogContext(int chapter, bool isStart, float playDelay) : base(null) {
        Chapter = chapter;
        IsStart = isStart;
        PlayDelay = playDelay;
    }

    /// <summary>
    /// Gets the chapter.
    /// </summary>
    /// <value>The chapter.</value>
    public int Chapter {get; private set;}

    /// <summary>
    /// Gets a value indicating whether this instance is start.
    /// </summary>
    /// <value><c>true</c> if this instance is start; otherwise, <c>false</c>.</value>
    public bool IsStart {get; private set;}

    public float PlayDelay {
        get; private set; } 

    /// <summary>
    /// Unlike Chapter, IsStart and PlayDelay, this has a public setter; it defaults to false.
    /// </summary>
    public bool PlayHintOnFail {
        get;
        set;
    }
}

/// <summary>
/// Spin Rewards Dialog Context
/// </summary>
public class SpinRewardDialogContext : DialogContext {

    /// <summary>
    /// All three flags default to false and are set by the caller after construction.
    /// </summary>
    public bool IsGuideSpin;

    public bool DisableSpinAgain;

    public bool PopupWithAnimation;

    public SpinRewardDialogContext() : base(null)
    {

    }
}

/// <summary>
/// Unlock hint dialog context.
/// </summary>
public class UnlockHintDialogContext : DialogContext {
    /// <summary>
    /// Stays null unless the opener assigns it.
    /// </summary>
    public System.Action OnHintUnlocked { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="UnlockHintDialogContext"/> class.
    /// </summary>
    public UnlockHintDialogContext() : base(null) {
    }
}

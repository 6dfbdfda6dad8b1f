/*
 * Static event hubs for gameplay: win, resume and timeout, answer clicks, time and coin changes,
 * image pivot, scale and anchor, energy values and a dialog resume signal. The UnityEvent fields
 * carry no argument, while the GameEvent<T> fields carry one value of type T. As static readonly
 * fields, each keeps one instance for the lifetime of the app.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Game events.
/// </summary>
public class GameEvents {
	/// <summary>
	/// Listeners added to these static events stay attached until removed, even after the object
	/// that added them is destroyed.
	/// </summary>
	public static readonly UnityEvent GameWinEvent = new UnityEvent();

    public static readonly UnityEvent GameResumeEvent = new UnityEvent();

    public static readonly UnityEvent GameTimeoutEvent = new UnityEvent();

    public static readonly GameEvent<int> ClickMatchedEvent = new GameEvent<int>();

    public static readonly GameEvent<AnswerPosition> ClickMatchedPositionEvent = new GameEvent<AnswerPosition>();

    public static readonly UnityEvent ClickWrongEvent = new UnityEvent();

    public static readonly GameEvent<float> GameAddTimeEvent = new GameEvent<float>();

    public static readonly GameEvent<Vector2> ImagePivotEvent = new GameEvent<Vector2>();

	public static readonly GameEvent<float> ImageScaleEvent = new GameEvent<float>();

	public static readonly GameEvent<Vector2> ImageAnchorEvent = new GameEvent<Vector2>();

	public static readonly GameEvent<int> CoinChangeEvent = new GameEvent<int>();

    public static readonly GameEvent<bool> ReliveTimerDialogResume = new GameEvent<bool>();

    public static readonly GameEvent<int> EnergyChangeEvent = new GameEvent<int>();

    public static readonly GameEvent<int> EnergyCountDownChangeEvent = new GameEvent<int>();

    public static readonly UnityEvent OpeningOutEvent = new UnityEvent();

    public static readonly UnityEvent PlayHintVideoOnEndEvent = new UnityEvent();
}

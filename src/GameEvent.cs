using UnityEngine.Events;

/// <summary>
/// A UnityEvent with one argument, made concrete so it can be created with new.
/// </summary>
public class GameEvent<T> : UnityEvent<T>
{
}

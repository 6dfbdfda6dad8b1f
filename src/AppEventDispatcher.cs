using System;
using System.Collections.Generic;

/// <summary>
/// Sends AppEvents to the listeners added under the event's type. A listener only receives events
/// of the class it was added with, e.g. an AppEvent&lt;string&gt; listener ignores a plain AppEvent.
/// </summary>
public class AppEventDispatcher
{
    private class Listener
    {
        public Delegate handler;
        public Action<AppEvent> invoke;
    }

    private readonly Dictionary<string, List<Listener>> listeners = new Dictionary<string, List<Listener>>();

    public void AddEventListener<T>(string type, Action<T> handler) where T : AppEvent
    {
        List<Listener> list;
        if (!listeners.TryGetValue(type, out list))
        {
            list = new List<Listener>();
            listeners[type] = list;
        }
        list.Add(new Listener
        {
            handler = handler,
            invoke = evt =>
            {
                T typedEvent = evt as T;
                if (typedEvent != null)
                {
                    handler(typedEvent);
                }
            }
        });
    }

    /// <summary>
    /// A delegate made again from the same method matches the one that was added.
    /// </summary>
    public void RemoveEventListener<T>(string type, Action<T> handler) where T : AppEvent
    {
        List<Listener> list;
        if (!listeners.TryGetValue(type, out list))
        {
            return;
        }
        int index = list.FindIndex(x => x.handler.Equals(handler));
        if (index >= 0)
        {
            list.RemoveAt(index);
        }
    }

    public void DispatchEvent(string type)
    {
        DispatchEvent(new AppEvent(type));
    }

    public void DispatchEvent(AppEvent evt)
    {
        List<Listener> list;
        if (!listeners.TryGetValue(evt.type, out list))
        {
            return;
        }
        // A copy, because a listener may add or remove listeners while it runs.
        foreach (var listener in list.ToArray())
        {
            listener.invoke(evt);
        }
    }

    public void DispatchEventWith<T>(string type, T data)
    {
        DispatchEvent(new AppEvent<T>(type, data));
    }
}

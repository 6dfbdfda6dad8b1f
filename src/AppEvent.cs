/*
 * Event objects that pair a string type with an optional payload: none, one value, an array, a
 * list or two values. Values are set in the constructor, and the protected setters leave any later
 * change to subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppEvent {

    public AppEvent(string type){
        this.type = type;
    }

    public string type { get; protected set; }
}

public class AppEvent<T> : AppEvent {

    public AppEvent(string type, T data = default(T)) : base(type){
        this.data = data;
    }

    public T data { get; protected set; }
}

public class AppArrayEvent<T> : AppEvent {

    public AppArrayEvent(string type, T[] data = null) : base(type){
        this.data = data;
    }

    public T[] data { get; protected set; }
}

public class AppListEvent<T> : AppEvent {

    public AppListEvent(string type, List<T> data = null) : base(type){
        this.data = data;
    }

    public List<T> data { get; protected set; }
}

/// <summary>
/// Omitted arguments become default(T) and default(U), so new AppEvent&lt;int, string&gt;("x") has
/// first 0 and second null.
/// </summary>
public class AppEvent<T, U> : AppEvent {

    public AppEvent(string type, T first = default(T), U second = default(U)) : base(type) {
        this.first = first;
        this.second = second;
    }

    public T first {get; protected set;}
    public U second {get; protected set;}
}

// Stand-in for the Messenger event bus (the "Advanced C# Messenger" the scripts use): listeners
// kept by event name, for handlers of 0, 1, 2 or 4 arguments; Broadcast calls the event's listeners in
// the order they were added, and does nothing for an event with no listener.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V, W>(T arg1, U arg2, V arg3, W arg4);

public static class Messenger
{
    /// <summary>The listeners of each event; an event leaves the table with its last listener.</summary>
    public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    /// <summary>An event's listeners all take the same arguments; a handler of another form is
    /// refused.</summary>
    static void Add(string eventType, Delegate handler)
    {
        if (eventTable.TryGetValue(eventType, out Delegate d) && d.GetType() != handler.GetType())
            throw new InvalidOperationException("Listener for " + eventType + " takes " + handler.GetType().Name + ", the event's listeners take " + d.GetType().Name);
        eventTable[eventType] = Delegate.Combine(d, handler);
    }

    /// <summary>Removing from an event that has no listener is an error, as the callers' ContainsKey
    /// guards expect.</summary>
    static void Remove(string eventType, Delegate handler)
    {
        if (!eventTable.TryGetValue(eventType, out Delegate d))
            throw new InvalidOperationException("No listener for " + eventType + " to remove");
        d = Delegate.Remove(d, handler);
        if (d == null) eventTable.Remove(eventType);
        else eventTable[eventType] = d;
    }

    /// <summary>The event's listeners as the broadcast's form; a broadcast of another form throws.</summary>
    static T Listeners<T>(string eventType) where T : Delegate
    {
        if (!eventTable.TryGetValue(eventType, out Delegate d)) return null;
        return d as T ?? throw new InvalidOperationException("Broadcast of " + eventType + " as " + typeof(T).Name + ", its listeners take " + d.GetType().Name);
    }

    public static void AddListener(string eventType, Callback handler) => Add(eventType, handler);
    public static void AddListener<T>(string eventType, Callback<T> handler) => Add(eventType, handler);
    public static void AddListener<T, U>(string eventType, Callback<T, U> handler) => Add(eventType, handler);
    public static void AddListener<T, U, V, W>(string eventType, Callback<T, U, V, W> handler) => Add(eventType, handler);

    public static void RemoveListener(string eventType, Callback handler) => Remove(eventType, handler);
    public static void RemoveListener<T>(string eventType, Callback<T> handler) => Remove(eventType, handler);
    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) => Remove(eventType, handler);
    public static void RemoveListener<T, U, V, W>(string eventType, Callback<T, U, V, W> handler) => Remove(eventType, handler);

    public static void Broadcast(string eventType) => Listeners<Callback>(eventType)?.Invoke();
    public static void Broadcast<T>(string eventType, T arg1) => Listeners<Callback<T>>(eventType)?.Invoke(arg1);
    public static void Broadcast<T, U>(string eventType, T arg1, U arg2) => Listeners<Callback<T, U>>(eventType)?.Invoke(arg1, arg2);
    public static void Broadcast<T, U, V, W>(string eventType, T arg1, U arg2, V arg3, W arg4) => Listeners<Callback<T, U, V, W>>(eventType)?.Invoke(arg1, arg2, arg3, arg4);
}

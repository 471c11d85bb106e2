/*
 * Same event flow as the non-generic Messenger, but every handler receives one argument of type T.
 * Handlers are stored in MessengerInternal and keyed by event name. Broadcast notifies
 * MessengerInternal.OnBroadcasting, using DEFAULT_MODE when no mode is given, and then calls each
 * delegate of the requested type with arg1. Handlers are Action<T> for plain broadcasts and
 * Func<T, TReturn> when results are collected.
 */
using System;
using System.Linq;

public static class Messenger<T>
{
    public static void Broadcast(string eventType, T arg1)
    {
        Broadcast(eventType, arg1, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall)
    {
        Broadcast(eventType, arg1, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, T arg1, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        foreach (var del in MessengerInternal.GetInvocationList<Action<T>>(eventType))
            del(arg1);
    }

    public static void Broadcast<TReturn>(string eventType, T arg1, Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        // The query is lazy: each handler is called with arg1 only when the foreach reaches it,
        // and its result goes straight to returnCall.
        var list = MessengerInternal.GetInvocationList<Func<T, TReturn>>(eventType).Select((Func<T, TReturn> del) => del(arg1));

        foreach (var del in list)
            returnCall(del);
    }

    public static void AddListener(string eventType, Action<T> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void AddListener<TReturn>(string eventType, Func<T, TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action<T> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }
    public static void RemoveListener<TReturn>(string eventType, Func<T, TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }
}

/*
 * Typed front end for a string-keyed event bus whose events carry two arguments. Adding and
 * removing handlers is passed to MessengerInternal. A broadcast reports the event and mode to it
 * and then calls each registered handler of the matching delegate type. Overloads without a mode
 * use MessengerInternal.DEFAULT_MODE.
 */
using System;
using System.Linq;

public static class Messenger<T, U>
{
    public static void AddListener( string eventType, Action<T, U> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }
    public static void AddListener<TReturn>(string eventType, Func<T, U, TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener( string eventType, Action<T, U> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }
    public static void RemoveListener<TReturn>(string eventType, Func<T, U, TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void Broadcast( string eventType, T arg1, U arg2)
    {
        Broadcast(eventType, arg1, arg2, MessengerInternal.DEFAULT_MODE);
    }
    public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, Action<TReturn> returnCall)
    {
        Broadcast(eventType, arg1, arg2, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast( string eventType, T arg1, U arg2, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        foreach (var del in MessengerInternal.GetInvocationList<Action<T, U>>(eventType))
        {
            del(arg1, arg2);
        }
    }
    public static void Broadcast<TReturn>(string eventType, T arg1, U arg2, Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);
        // Select is lazy, so each handler runs only when the loop reaches it, and its result goes
        // to returnCall before the next handler is called.
        var results = MessengerInternal.GetInvocationList<Func<T, U, TReturn>>(eventType)
            .Select(del => del(arg1, arg2));
        foreach (var res in results)
        {
            returnCall(res);
        }
    }
}

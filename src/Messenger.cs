/*
 * Static entry point for event handlers that take no argument. It registers and removes handlers
 * by event name through MessengerInternal. Each broadcast first passes the event name and mode to
 * MessengerInternal.OnBroadcasting, using DEFAULT_MODE when no mode is given. It then calls the
 * registered delegates of the matching type. The returning overload hands each handler's result to
 * returnCall.
 */
using System;
using System.Linq;

public static class Messenger
{
    public static void AddListener(string eventType, Action handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void AddListener<TReturn>(string eventType, Func<TReturn> handler)
    {
        MessengerInternal.AddListener(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    public static void RemoveListener<TReturn>(string eventType, Func<TReturn> handler)
    {
        MessengerInternal.RemoveListener(eventType, handler);
    }

    #region Broadcast
    public static void Broadcast(string eventType)
    {
        Broadcast(eventType, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall)
    {
        Broadcast(eventType, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    public static void Broadcast(string eventType, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        foreach (var del in MessengerInternal.GetInvocationList<Action>(eventType))
            del();
    }

    public static void Broadcast<TReturn>(string eventType, Action<TReturn> returnCall, MessengerMode mode)
    {
        MessengerInternal.OnBroadcasting(eventType, mode);

        // Select is lazy, so each handler runs inside the foreach below, and its result reaches
        // returnCall before the next handler is called.
        var list = MessengerInternal.GetInvocationList<Func<TReturn>>(eventType).Select((Func<TReturn> del) => del());

        foreach (var del in list)
            returnCall(del);
    }
    #endregion
}

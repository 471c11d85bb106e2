using System;
using System.Linq;

/// <summary>///  Generic Messenger template which can send events with 3 arguments, identified by a string event type./// </summary>
public static class Messenger<T, U, V> {

    //Three parameters
    public static void AddListener (string eventType, Action<T, U, V> handler) {
        MessengerInternal.AddListener (eventType, handler);
    }

    //Return value
    public static void AddListener<TReturn> (string eventType, Func<T, U, V, TReturn> handler) {
        MessengerInternal.AddListener (eventType, handler);
    }

    //Three parameters
    public static void RemoveListener (string eventType, Action<T, U, V> handler) {
        MessengerInternal.RemoveListener (eventType, handler);
    }

    //Return value
    public static void RemoveListener<TReturn> (string eventType, Func<T, U, V, TReturn> handler) {
        MessengerInternal.RemoveListener (eventType, handler);
    }

    //Three parameters
    public static void Broadcast (string eventType, T arg1, U arg2, V arg3) {
        Messenger<T, U, V>.Broadcast (eventType, arg1, arg2, arg3, MessengerInternal.DEFAULT_MODE);
    }

    //Return value
    public static void Broadcast<TReturn> (string eventType, T arg1, U arg2, V arg3, Action<TReturn> returnCall) {
        Messenger<T, U, V>.Broadcast (eventType, arg1, arg2, arg3, returnCall, MessengerInternal.DEFAULT_MODE);
    }

    //Three parameters
    /// <summary>///   Send the event to all listeners with the arguments specified (eventType, arg1, arg2, arg3, MessengerMode.X)./// </summary>
    /// <param name="eventType">The type of event to send.</param>/// <param name="arg1">The argument to pass with the event.</param>/// <param name="arg2">The argument to pass with the event.</param>/// <param name="arg3">The argument to pass with the event.</param>/// <param name="mode">The behavior to use when the expected listener is missing.</param>
    public static void Broadcast (string eventType, T arg1, U arg2, V arg3, MessengerMode mode) {
        MessengerInternal.OnBroadcasting (eventType, mode);

        foreach (Action<T, U, V> callback in MessengerInternal.GetInvocationList<Action<T, U, V>> (eventType))
            callback (arg1, arg2, arg3);
    }

    //Return value
    /// <summary>///  Send the event to all listeners with the arguments specified (eventType, arg1, arg2, arg3, MessengerMode.X)./// </summary>
    /// <param name="eventType">The type of event to send.</param>/// <param name="arg1">The argument to pass with the event.</param>/// <param name="arg2">The argument to pass with the event.</param>/// <param name="arg3">The argument to pass with the event.</param>/// <param name="returnCall">The return argument to pass with the event.</param>/// <param name="mode">The behavior to use when the expected listener is missing.</param>
    public static void Broadcast<TReturn> (string eventType, T arg1, U arg2, V arg3, Action<TReturn> returnCall, MessengerMode mode) {
        MessengerInternal.OnBroadcasting (eventType, mode);

        var delegateList = MessengerInternal.GetInvocationList<Func<T, U, V, TReturn>> (eventType);

        foreach (TReturn currentReturn in delegateList.Select (del => del (arg1, arg2, arg3)))
            returnCall (currentReturn);
    }
}

using System;
using System.Collections.Generic;

/// <summary>
/// Общая часть шины событий для Messenger, Messenger&lt;T&gt;, Messenger&lt;T, U&gt; и Messenger&lt;T, U, V&gt;:
/// хранит слушателей по имени события.
/// </summary>
internal static class MessengerInternal
{
    /// <summary>
    /// Режим по умолчанию: рассылка без слушателей не ошибка.
    /// </summary>
    public const MessengerMode DEFAULT_MODE = MessengerMode.DONT_REQUIRE_LISTENER;

    private static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Delegate listener)
    {
        Delegate current;
        eventTable.TryGetValue(eventType, out current);

        if (current != null && current.GetType() != listener.GetType())
        {
            throw new InvalidOperationException(string.Format(
                "Listener of type {0} can't be added to event \"{1}\", whose listeners are of type {2}.",
                listener.GetType().Name, eventType, current.GetType().Name));
        }

        eventTable[eventType] = Delegate.Combine(current, listener);
    }

    public static void RemoveListener(string eventType, Delegate listener)
    {
        Delegate current;
        if (!eventTable.TryGetValue(eventType, out current))
            return;

        current = Delegate.Remove(current, listener);
        if (current == null)
            eventTable.Remove(eventType);
        else
            eventTable[eventType] = current;
    }

    /// <summary>
    /// Слушатели события (снимок: слушатель может отписаться во время рассылки).
    /// </summary>
    public static T[] GetInvocationList<T>(string eventType) where T : Delegate
    {
        Delegate current;
        if (!eventTable.TryGetValue(eventType, out current))
            return new T[0];

        var typed = current as T;
        if (typed == null)
        {
            throw new InvalidOperationException(string.Format(
                "Event \"{0}\" is broadcast as {1}, but its listeners are of type {2}.",
                eventType, typeof(T).Name, current.GetType().Name));
        }

        return Array.ConvertAll(typed.GetInvocationList(), d => (T)d);
    }

    /// <summary>
    /// Проверка перед рассылкой: в режиме REQUIRE_LISTENER событие без слушателей — ошибка.
    /// </summary>
    public static void OnBroadcasting(string eventType, MessengerMode mode)
    {
        if (mode == MessengerMode.REQUIRE_LISTENER && !eventTable.ContainsKey(eventType))
        {
            throw new InvalidOperationException(string.Format(
                "Broadcasting event \"{0}\" but no listener is registered for it.", eventType));
        }
    }
}

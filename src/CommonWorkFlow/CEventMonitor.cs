using System;
using System.Collections.Generic;

namespace CommonWorkFlow
{
    /// <summary>
    /// Payload of an event; the game's events carry none.
    /// </summary>
    public class CEventObj
    {
    }

    /// <summary>
    /// Named events: every listener added under a key is called, in the order added, when that key
    /// is dispatched.
    /// </summary>
    public static class CEventMonitor<T>
    {
        private static Dictionary<string, Action<string, T>> listeners = new Dictionary<string, Action<string, T>>();

        public static void AddKeyEventListener(string key, Action<string, T> listener)
        {
            Action<string, T> current;
            listeners.TryGetValue(key, out current);
            listeners[key] = current + listener;
        }

        public static void DisPatchEvent(string key, T obj = default(T))
        {
            Action<string, T> current;
            if (listeners.TryGetValue(key, out current))
            {
                current(key, obj);
            }
        }
    }
}

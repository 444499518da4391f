// Replacement for the Unity framework's GlobalEvent (outside code, not to be had here), written from its callers:
// handlers keyed by an enum value (its type and value), optionally used once; safe when a handler adds or
// removes handlers during a dispatch.
using System;
using System.Collections.Generic;

public delegate void EventHandle(params object[] args);

public static class GlobalEvent
{
    private class Entry
    {
        public EventHandle handle;
        public bool isUseOnce;
    }

    private static readonly Dictionary<Enum, List<Entry>> s_events = new Dictionary<Enum, List<Entry>>();

    public static void AddEvent(Enum type, EventHandle handle, bool isUseOnce = false)
    {
        List<Entry> list;
        if (!s_events.TryGetValue(type, out list))
        {
            s_events[type] = list = new List<Entry>();
        }
        list.Add(new Entry { handle = handle, isUseOnce = isUseOnce });
    }

    public static void RemoveEvent(Enum type, EventHandle handle)
    {
        List<Entry> list;
        if (s_events.TryGetValue(type, out list))
        {
            int index = list.FindIndex(e => e.handle == handle);
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }
    }

    public static void DispatchEvent(Enum type, params object[] args)
    {
        List<Entry> list;
        if (!s_events.TryGetValue(type, out list))
        {
            return;
        }
        foreach (Entry entry in list.ToArray())
        {
            if (!list.Contains(entry))
            {
                continue;
            }
            if (entry.isUseOnce)
            {
                list.Remove(entry);
            }
            entry.handle(args);
        }
    }
}

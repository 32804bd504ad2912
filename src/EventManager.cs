using System;
using System.Collections.Generic;

/// <summary>
/// Listeners per event type. TriggerEvent calls the listeners of the event's own type in the
/// order they were added; a listener may add or remove listeners meanwhile, which takes effect
/// from the next event.
/// </summary>
public class EventManager : Singleton<EventManager>
{
    private Dictionary<Type, List<KeyValuePair<Delegate, Action<IEvent>>>> m_listeners = new Dictionary<Type, List<KeyValuePair<Delegate, Action<IEvent>>>>();

    public void AddListener<T>(Action<T> handler) where T : IEvent
    {
        List<KeyValuePair<Delegate, Action<IEvent>>> list;
        if (!m_listeners.TryGetValue(typeof(T), out list))
        {
            list = new List<KeyValuePair<Delegate, Action<IEvent>>>();
            m_listeners.Add(typeof(T), list);
        }
        list.Add(new KeyValuePair<Delegate, Action<IEvent>>(handler, e => handler((T)e)));
    }

    public void RemoveListener<T>(Action<T> handler) where T : IEvent
    {
        List<KeyValuePair<Delegate, Action<IEvent>>> list;
        if (m_listeners.TryGetValue(typeof(T), out list))
        {
            int i = list.FindIndex(kvp => kvp.Key.Equals(handler));
            if (i >= 0)
                list.RemoveAt(i);
        }
    }

    public void TriggerEvent(IEvent e)
    {
        List<KeyValuePair<Delegate, Action<IEvent>>> list;
        if (m_listeners.TryGetValue(e.GetType(), out list))
        {
            foreach (var kvp in list.ToArray())
                kvp.Value(e);
        }
    }
}

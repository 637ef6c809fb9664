using System.Collections.Generic;

/// <summary>
/// Handlers per event name. A dispatch calls them in the order they were added, on a copy of the
/// list, so a handler may add or remove listeners while it runs.
/// </summary>
public static class GameEventDispatcher
{
    public delegate void GameEventHandler(object sender, GameEvent evt);

    private static Dictionary<string, List<GameEventHandler>> handlers = new Dictionary<string, List<GameEventHandler>>();

    public static void addListener(string name, GameEventHandler handler)
    {
        List<GameEventHandler> list;
        if (!handlers.TryGetValue(name, out list))
        {
            list = new List<GameEventHandler>();
            handlers[name] = list;
        }
        list.Add(handler);
    }

    public static void removeListener(string name, GameEventHandler handler)
    {
        List<GameEventHandler> list;
        if (handlers.TryGetValue(name, out list))
            list.Remove(handler);
    }

    public static void dispatcherEvent(object sender, GameEvent evt)
    {
        List<GameEventHandler> list;
        if (!handlers.TryGetValue(evt.name, out list))
            return;
        foreach (GameEventHandler handler in list.ToArray())
            handler(sender, evt);
    }
}

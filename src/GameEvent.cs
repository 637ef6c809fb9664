/// <summary>
/// Base of every game event; keeps the name it is dispatched under.
/// </summary>
public class GameEvent
{
    public const string Name = "GameEvent";

    public string name;

    public GameEvent(string name)
    {
        this.name = name;
    }
}

/// <summary>
/// Empty base class from which every E_ event type here derives.
/// </summary>
public class IEvent
{
}

/// <summary>
/// Event deriving from IEvent that carries one public boolean, isnear, copied from the constructor
/// argument.
/// </summary>
public class E_PlayerNearBase : IEvent
{
    public bool isnear;

    public E_PlayerNearBase(bool near)
    {
        isnear = near;
    }
}

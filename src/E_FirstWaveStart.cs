/*
 * Event type with no members that derives from IEvent, so its class alone tells it apart.
 */
using dorveno;

public class E_FirstWaveStart : IEvent
{
   
}

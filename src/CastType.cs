/// <summary>
/// Instant abilities are auto-cast in place of an attack; Channel ones run their own state; Trigger ones react to an event.
/// </summary>
public enum CastType
{
    Instant,
    Channel,
    Trigger
}
